/*
 * Checks the "demo" scene by its visible motion: the Projector's x sampled every 10 frames, and
 * the CurvedLine's printed vertices after a point has been selected and moved.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using WFShaderDemo;
using Xunit;

public class DemoTests
{
    [Fact]
    public void ProjectorSlidesBetweenItsEndsWithTime()
    {
        using var run = new HostRun();
        // After 25 frames the projector is at a known position.
        Assert.Contains("Projector.position = (-2.4341, 2.53, 2)", run.Run("demo", "frame 25\nprint Projector position"));
        var xs = new List<float>();
        for (int i = 0; i < 40; i++)
        {
            run.More("frame 10");
            xs.Add(HostRun.Get<ProjectorMovement>("Projector").transform.position.x);
        }
        // Forty samples, 400 frames in all, stay within -6 to 7.7 and come near each end.
        Assert.All(xs, x => Assert.InRange(x, -6.001f, 7.701f));
        Assert.True(xs.Max() > 7.5f && xs.Min() < -5.8f, "it reaches both ends");
    }

    [Fact]
    public void CurvedLineRunsSmoothlyThroughItsPointsAndFollowsAMovedPoint()
    {
        using var run = new HostRun();
        string shown = run.Run("demo", "select Point#1\nframe\nset Point#1 position -1 3 0\nframe\nshow");
        // Pulls x and y from each "(x, y, z)" on the CurvedLine line of the show output.
        var line = Regex.Matches(shown.Split('\n').Single(l => l.StartsWith("CurvedLine line")), @"\(([-\d.]+), ([-\d.]+), [-\d.]+\)")
            .Select(m => new Vector2(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture))).ToList();
        // Through every point, in order, the moved one where it now is.
        var at = new[] { new Vector2(-3, 0), new Vector2(-1, 3), new Vector2(1, -2), new Vector2(3, 0) }
            .Select(p => line.FindIndex(q => Vector2.Distance(p, q) < 1e-3f)).ToList();
        // The line begins at the first point, ends at the last and meets the two middle ones in
        // order, the second at its moved place (-1, 3).
        Assert.Equal(new[] { 0, at[1], at[2], line.Count - 1 }, at);
        Assert.True(at[1] > 0 && at[2] > at[1]);
        // Smooth: short steps that turn only a little from one to the next.
        for (int i = 2; i < line.Count; i++)
        {
            Vector2 a = line[i - 1] - line[i - 2], b = line[i] - line[i - 1];
            // Each step is shorter than 0.2 and has a cosine above 0.9 with the step before, a
            // turn of under about 25.8 degrees.
            Assert.True(b.magnitude < 0.2f && (a.x * b.x + a.y * b.y) / (a.magnitude * b.magnitude) > 0.9f, "step " + i);
        }
    }
}
