using System;
using System.Globalization;
using System.Linq;
using Xunit;

public class PidTests
{
    static string[] Lines(string output) => output.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).ToArray();

    /// <summary>The |z| that the "Done: … :: Final: Z" line just before "Finished!" reports.</summary>
    static float FinalBeforeFinished(string[] lines)
    {
        string done = lines[Array.IndexOf(lines, "Finished!") - 1];
        Assert.StartsWith("Done: ", done);
        return float.Parse(done.Substring(done.IndexOf("Final: ") + 7), CultureInfo.InvariantCulture);
    }

    [Fact]
    public void PreviewSimulatesTheLoopOnEachGizmoPass()
    {
        using var run = new HostRun();
        string output = run.Run("pid", @"
set PIDF P -0.5
set PIDF I -0.1
set PIDF D 0
set PIDF Bias 4
set PIDF ChangeInTime 0.05
set PIDF MaxTimeSeconds 20
set PIDF GoalPoint -3
frame
print PIDF Pos");
        Assert.Equal("PIDF.Pos = -3.004", output.Trim());
        Assert.Equal("PIDF.Pos = 7.0097", run.More("set PIDF GoalPoint 7\nframe\nprint PIDF Pos").Trim());
        // D acts on the error's change per step, so the loop still settles on the goal.
        Assert.Equal("PIDF.Pos = 7.0115", run.More("set PIDF D -0.05\nframe\nprint PIDF Pos").Trim());
    }

    [Fact]
    public void PreviewRefusesMoreThan5000Steps()
    {
        using var run = new HostRun();
        // 2500 s in steps of 0.5 s: 5000 steps are simulated, toward the scene's goal of 5.
        Assert.Equal("PIDF.Pos = 5", run.Run("pid", "set PIDF ChangeInTime 0.5\nset PIDF MaxTimeSeconds 2500\nframe\nprint PIDF Pos").Trim());
        // 5002 steps: refused every pass, and Pos keeps the last preview's value.
        string output = run.More("set PIDF MaxTimeSeconds 2501\nset PIDF GoalPoint -2\nframe 2\nprint PIDF Pos");
        Assert.Equal(new[] { "Error: Too Long of Time", "Error: Too Long of Time", "PIDF.Pos = 5" }, Lines(output));
    }

    [Fact]
    public void MoveNowPushesTheBodyToItsTargetAndResetPosBringsItBack()
    {
        using var run = new HostRun();
        var lines = Lines(run.Run("pid", "set PIDFMove Target 5\nset PIDFMove MoveNow true\nframe 300"));
        Assert.StartsWith("Turning: -0.5 :: PerErrorTrack: 5", lines[0]);
        Assert.Contains("Move Again", lines);
        Assert.DoesNotContain("Finished!", lines);
        // A press during the run is cleared and does not start it over.
        Assert.Equal("PIDFMove.MoveNow = False", Lines(run.More("set PIDFMove MoveNow true\nframe\nprint PIDFMove MoveNow")).Last());
        var body = HostRun.Get<PIDFMove>("PIDFMove").transform;
        Assert.True(body.position.z < -0.5, "the positive target is reached backward along z, not restarted");

        lines = Lines(run.More("frame 400"));
        Assert.InRange(FinalBeforeFinished(lines), 4.5f, 5.5f);
        Assert.Equal(new[] { "Finished!", "Move Again", "Time out", "At Target" }, lines.SkipWhile(l => l != "Finished!").Take(4));

        Assert.Equal("PIDFMove.position = (0, 0, 0)", run.More("set PIDFMove ResetPos true\nframe\nprint PIDFMove position").Trim());
        // A second run starts with the retry's reset and steps at once; outputs under the retry's power cap are
        // not raised past it, and a target half way between whole units is reached.
        lines = Lines(run.More("set PIDFMove P 0.02\nset PIDFMove D 0\nset PIDFMove Target 3.5\nset PIDFMove MoveNow true\nframe 700"));
        Assert.Equal(new[] { "Move Again", "Turning: -0.12 :: PerErrorTrack: 3.5" }, lines.Take(2));
        Assert.All(lines.Where(l => l.StartsWith("Turning")), l => Assert.StartsWith("Turning: -0.12 ", l));
        Assert.InRange(FinalBeforeFinished(lines), 3f, 4f);
    }

    [Fact]
    public void NegativeMoveTargetEndsWithinHalfOfItForward()
    {
        using var run = new HostRun();
        var lines = Lines(run.Run("pid", "set PIDFMove Target -3\nset PIDFMove MoveNow true\nframe 600"));
        Assert.StartsWith("Turning: 0.5 :: ", lines[0]);
        Assert.InRange(FinalBeforeFinished(lines), 2.5f, 3.5f);
        Assert.InRange(HostRun.Get<PIDFMove>("PIDFMove").transform.position.z, 2.5f, 6f);
    }

    [Fact]
    public void TurnNowTurnsTheBodyUntilItsHeadingIsWithinTolerance()
    {
        using var run = new HostRun();
        var lines = Lines(run.Run("pid", "set PIDFTurn Target 30\nset PIDFTurn TurnNow true\nframe 200"));
        Assert.StartsWith("Turning: -0.5 :: PerErrorTrack: 24", lines[0]);
        Assert.InRange(FinalBeforeFinished(lines), 29.5f, 30.5f);
        Assert.Equal(new[] { "Finished!", "Turn Again", "Time out", "At Target" }, lines.SkipWhile(l => l != "Finished!"));
        // A second turn starts its clock afresh: after the reset, a step toward 80% of the target (24.24, from 21.64),
        // and a target off whole degrees is settled on.
        lines = Lines(run.More("set PIDFTurn Target 30.3\nset PIDFTurn TurnNow true\nframe 100"));
        Assert.Equal("Turn Again", lines[0]);
        Assert.StartsWith("Turning: -0.45 :: PerErrorTrack: 2.59", lines[1]);
        Assert.Equal(new[] { "Time out", "At Target" }, lines.TakeLast(2));
    }

    [Theory]
    [InlineData(30, 300, 360)]
    [InlineData(-30, 0, 60)]
    public void TurnTargetSignPicksTheDirection(double target, float min, float max)
    {
        using var run = new HostRun();
        run.Run("pid", $"set PIDFTurn Target {target.ToString(CultureInfo.InvariantCulture)}\nset PIDFTurn TurnNow true\nframe 20");
        Assert.InRange(HostRun.Get<PIDFTurn>("PIDFTurn").transform.eulerAngles.y, min, max);
    }
}
