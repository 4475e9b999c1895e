/*
 * Drives the "paint" scene, a route painter, with mouse, wheel and key scripts built by the
 * helpers below, then reads the painted line back from PaintLine's LineRenderer. Each point's x
 * and y are where it was painted, and z carries its action: 0.01 per left click in action mode,
 * -0.01 per right click. As these tests use them, SetMode 1, 2 and 3 are erase, action and move.
 * The wheel sets EraseRadius, the reach of each mode. Saves go through the dialog into the run's
 * directory as an arc file and a raw _XYAct file, and a later Run starts the scene again.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Scene "paint": the route painter's jobs, driven as a user would.</summary>
public class PaintTests
{
    /// <summary>
    /// Invariant culture keeps the decimal point in the script whatever the machine's locale.
    /// </summary>
    static string F(float v) => v.ToString(CultureInfo.InvariantCulture);

    /// <summary>Mouse at world (x, y): pixel (400 + 60x, 300 + 60y) with the scene's camera.</summary>
    static string At(float x, float y) => $"mouse {F(400 + 60 * x)} {F(300 + 60 * y)}\n";

    /// <summary>Mouse0 held from the first point to the last, one frame at each.</summary>
    static string Stroke(params (float x, float y)[] pts) =>
        string.Concat(pts.Select((p, i) => At(p.x, p.y) + (i == 0 ? "down Mouse0\n" : "") + "frame\n")) + "up Mouse0\nframe\n";

    /// <summary>
    /// Moves the mouse, then presses and releases the button with a frame after each, making a
    /// complete click.
    /// </summary>
    static string Click(float x, float y, string button = "Mouse0") => At(x, y) + $"down {button}\nframe\nup {button}\nframe\n";

    /// <summary>
    /// Presses every key in one frame and releases them all in the next, so a list acts as a chord
    /// such as Ctrl+Z.
    /// </summary>
    static string Keys(params string[] keys) =>
        string.Concat(keys.Select(k => $"down {k}\n")) + "frame\n" + string.Concat(keys.Select(k => $"up {k}\n")) + "frame\n";

    /// <summary>Eleven points from (0,0) to (2,0), every other one 0.1 up.</summary>
    static readonly (float, float)[] Zigzag = Enumerable.Range(0, 11).Select(i => (i * 0.2f, i % 2 * 0.1f)).ToArray();

    /// <summary>Six points 22.5° apart on the circle of radius 2 round (0,0), from (2,0) on.</summary>
    static readonly (float, float)[] Arc = Enumerable.Range(0, 6)
        .Select(i => (2 * MathF.Cos(i * MathF.PI / 8), 2 * MathF.Sin(i * MathF.PI / 8))).ToArray();

    static PaintLine Paint => HostRun.Get<PaintLine>("PaintLine");

    static Vector3[] Points()
    {
        // Copies the LineRenderer's positions into a new array, so later edits leave the returned
        // points unchanged.
        var p = new Vector3[Paint.Line.positionCount];
        Paint.Line.GetPositions(p);
        return p;
    }

    /// <summary>
    /// Checks x and y to three decimals and z to four, since actions come in steps of 0.01.
    /// </summary>
    static void Near(float x, float y, float z, Vector3 p)
    {
        Assert.Equal(x, p.x, 3);
        Assert.Equal(y, p.y, 3);
        Assert.Equal(z, p.z, 4);
    }

    [Fact]
    public void DrawAddsPointsWithinTheRadiusThatTheWheelSets()
    {
        using var run = new HostRun();
        // The wheel raises the radius from 0.5 to 0.8. A point joins the line only within the
        // radius of the last one, so 0.5 and 1 join, while 2.5 is 1.5 away from 1 and is dropped.
        run.Run("paint", "scroll 0.3\nframe\n" + Stroke((0, 0), (0.5f, 0), (1, 0), (2.5f, 0)));
        var p = Points();
        Assert.Equal(3, p.Length);
        Near(1, 0, 0, p[2]);
        Assert.Equal(0.8f, Paint.EraseRadius, 4);
        Near(2.5f, 0, 0, Paint.RadiusSelector.transform.position);
        // The selector circle follows the mouse and is scaled to 12 times the radius, so 0.8 gives
        // 9.6.
        Assert.Equal(9.6f, Paint.RadiusSelector.transform.localScale.x, 3);
        Assert.Contains("Cur Loc:[2.5, 0] Mouse Mode:<Draw>", run.More("print FieldInfo"));
        // The radius is clamped: 0.8 + 9 stops at 5, and 5 - 9 stops at 0.01.
        Assert.Contains("EraseRadius = 5", run.More("scroll 9\nframe\nprint PaintLine EraseRadius"));
        Assert.Contains("EraseRadius = 0.01", run.More("scroll -9\nframe\nprint PaintLine EraseRadius"));
    }

    [Fact]
    public void EraseShiftsTheLaterPointsDownWithTheirActions()
    {
        using var run = new HostRun();
        // Draws four points 0.4 apart. In action mode the radius drops to 0.1, so each click
        // reaches one point: +0.01 at 0.8, and -0.01 at 1.2 with the right button. Erasing at 0.4
        // then removes point 1.
        run.Run("paint", Stroke((0, 0), (0.4f, 0), (0.8f, 0), (1.2f, 0)) + "click PaintLine SetMode 2\nscroll -0.4\n"
            + Click(0.8f, 0) + Click(1.2f, 0, "Mouse1") + "click PaintLine SetMode 1\n" + Click(0.4f, 0));
        var p = Points();
        Assert.Equal(3, p.Length);
        // The points after the erased one move down an index and carry their actions with them.
        Near(0.8f, 0, 0.01f, p[1]);
        Near(1.2f, 0, -0.01f, p[2]);
    }

    [Fact]
    public void SetActClicksShowOneIndicatorPerActionPoint()
    {
        using var run = new HostRun();
        // Two left clicks on one point add up to 0.02, and a right click gives -0.01.
        run.Run("paint", Stroke((0, 0), (0.4f, 0), (0.8f, 0)) + "click PaintLine SetMode 2\nscroll -0.3\n"
            + Click(0.4f, 0) + Click(0.4f, 0) + Click(0.8f, 0, "Mouse1") + "frame 20");
        Near(0.4f, 0, 0.02f, Points()[1]);
        Near(0.8f, 0, -0.01f, Points()[2]);
        string shown = run.More("show");
        // Indicators show the action in hundredths, here 2 and -1.
        Assert.Contains("IndText: 2\n", shown);
        Assert.Contains("IndText: -1\n", shown);
        // The indicator sits on its point with z zeroed.
        Near(0.4f, 0, 0, Engine.Find("IndOBJ(Clone)").transform.position);
        Assert.Contains("Inds = [IndOBJ(Clone), IndOBJ(Clone)]\n", run.More("print PaintLine Inds"));
    }

    [Fact]
    public void MoveDragsThePointsInReachOntoTheCursor()
    {
        using var run = new HostRun();
        // With the radius at 0.5, the points at 0 and 0.4 are 0.2 from the drag start and move
        // with it; the point at 0.8 is 0.6 away and stays.
        run.Run("paint", Stroke((0, 0), (0.4f, 0), (0.8f, 0)) + "click PaintLine SetMode 3\n"
            + Stroke((0.2f, 0), (0.2f, 0.25f), (0.2f, 0.5f), (0.2f, 0.75f), (0.2f, 1)));
        var p = Points();
        // Moved points follow the cursor's displacement of (0, 1) and keep their x offsets rather
        // than gathering at the cursor.
        Near(0, 1, 0, p[0]);
        Near(0.4f, 1, 0, p[1]);
        Near(0.8f, 0, 0, p[2]);
    }

    [Fact]
    public void CtrlZStepsBackThroughTheStatesStoredAtEachRelease()
    {
        using var run = new HostRun();
        // Each release stores a state. One Ctrl+Z restores the line from before the second stroke,
        // and a second restores the empty start.
        run.Run("paint", Stroke((0, 0), (0.4f, 0)) + Stroke((0.4f, 0), (0.8f, 0)) + Keys("LeftControl", "Z"));
        Assert.Equal(2, Points().Length);
        run.More(Keys("LeftControl", "Z"));
        Assert.Empty(Points());
    }

    [Fact]
    public void SimplifyComplicateAndSmoothKeepTheActionsAndTheEnds()
    {
        using var run = new HostRun();
        // At radius 0.1 the clicks land on zigzag points 3 and 7, both at y 0.1.
        string acts = "click PaintLine SetMode 2\nscroll -0.4\n" + Click(0.6f, 0.1f) + Click(1.4f, 0.1f);
        run.Run("paint", Stroke(Zigzag) + acts + "click PaintLine SimplifyLine\nclick PaintLine ComplicateLine");
        var p = Points();
        // After simplifying and complicating, 7 points remain. The two actions sit at indexes 2
        // and 4, with a plain point at (1, 0.1) between them.
        Assert.Equal(7, p.Length);
        Near(0.6f, 0.1f, 0.01f, p[2]);
        Near(1.4f, 0.1f, 0.01f, p[4]);
        Near(1, 0.1f, 0, p[3]);

        run.More("click PaintLine SmoothLine");
        p = Points();
        // Smoothing keeps exactly the two action values and both ends of the line.
        Assert.Equal(2, p.Count(v => v.z != 0));
        Near(0, 0, 0, p[0]);
        Near(2, 0, 0, p[^1]);

        // Run restarts the scene; with AutoSet on, the stroke is smoothed when the mouse is
        // released.
        run.Run("paint", "click PaintLine AutoSet\n" + Stroke(Zigzag));
        p = Points();
        Assert.True(p.Length > 2 && p.Length != 11, "smoothed at the release");
        Near(2, 0, 0, p[^1]);
        // every point erased, then released: nothing left to smooth
        Assert.DoesNotContain("Exception", run.More("click PaintLine SetMode 1\nscroll 4\n" + At(1, 0) + "down Mouse0\nframe 40\nup Mouse0\nframe"));
        Assert.Empty(Points());
    }

    /// <summary>The arc, held still for two more frames at its start (points stack there), 0.02 at point 2, 0.01 at point 3.</summary>
    static readonly string StackedArcWithActions = "scroll 0.5\n" + Stroke(new[] { Arc[0], Arc[0] }.Concat(Arc).ToArray())
        + "click PaintLine SetMode 2\nscroll -0.7\n" + Click(Arc[2].Item1, Arc[2].Item2) + Click(Arc[2].Item1, Arc[2].Item2) + Click(Arc[3].Item1, Arc[3].Item2);

    [Fact]
    public void SaveWritesTheRawPointsAndTheArcsOfAQuarterCircle()
    {
        using var run = new HostRun();
        // A radius of 1 lets arc points about 0.78 apart join the line; 0.3 then confines the
        // action clicks to Arc[2] and Arc[3].
        string output = run.Run("paint", StackedArcWithActions + "click PaintLine SaveData\ndialog route\nframe");
        Assert.Contains("[dialog] chose route", output);
        // Saving leaves no mouse mode set.
        Assert.Equal(PaintLine.Mode.None, Paint.mode);
        string[] arcs = File.ReadAllLines(System.IO.Path.Combine(run.Dir, "route.txt"));
        // The first line is the point count and a space: eight, the six arc points plus the two
        // repeated at the start.
        Assert.Equal("8 ", arcs[0]);
        var values = arcs.Skip(1).Take(9).Select(l => float.Parse(l)).ToArray();
        // each action on the arc that ends at its point; the arc with an action at its middle point is split there
        Assert.Equal(new[] { -45f, 2, 0.02f, -22.5f, 2, 0.01f, -22.5f, 2, 0 }, values, (a, b) => Math.Abs(a - b) < 1e-3);

        // Erasing the last arc point and pressing Ctrl+S saves again under the last name, so both
        // files now start with 7.
        run.More("click PaintLine SetMode 1\n" + Click(Arc[5].Item1, Arc[5].Item2) + Keys("LeftControl", "S"));
        Assert.StartsWith("7 ", File.ReadAllText(System.IO.Path.Combine(run.Dir, "route_XYAct.txt")));
        Assert.StartsWith("7 ", File.ReadAllText(System.IO.Path.Combine(run.Dir, "route.txt")));
        // After Ctrl+N, Ctrl+S has no file name and asks for one.
        Assert.Contains("[dialog] save", run.More("down LeftControl\n" + Keys("N") + Keys("S") + "up LeftControl\ncancel\nframe"));
    }

    [Fact]
    public void SmoothedLineKeepsEachActionOnTheArcAtItsOwnPoint()
    {
        using var run = new HostRun();
        run.Run("paint", StackedArcWithActions + "click PaintLine SmoothLine\nclick PaintLine SaveData\ndialog route\nframe");
        // Smoothed, each action point is followed by a twin without an action. Of the 29 points
        // left once repeats are dropped, 11 (0.02) splits arc 10-12, the sixth, and 17 (0.01)
        // splits arc 16-18, the tenth.
        var want = new float[15];
        // The two split arcs carry the actions, and all other arcs carry 0.
        want[5] = 0.02f;
        want[9] = 0.01f;
        // The arc file: the count, then angle, radius and action an arc.
        Assert.Equal(want, File.ReadAllLines(System.IO.Path.Combine(run.Dir, "route.txt")).Skip(1).TakeWhile(l => l != "")
            .Where((l, i) => i % 3 == 2).Select(l => float.Parse(l)));
    }

    [Fact]
    public void LoadBringsBackTheSavedPointsAndActions()
    {
        using var run = new HostRun();
        // The stroke is saved as line.txt and line_XYAct.txt, the raw points with their actions.
        run.Run("paint", Stroke((0, 0), (0.4f, 0), (0.8f, 0.2f)) + "click PaintLine SetMode 2\n" + Click(0.4f, 0)
            + "click PaintLine SaveData\ndialog line\nframe");
        var saved = Points();
        // Each new start loads the raw file, once through the Load button and once through Ctrl+O,
        // and must give the exact points, z included.
        run.Run("paint", "click PaintLine LoadData\ndialog line_XYAct.txt\nframe");
        Assert.Equal(saved, Points());
        run.Run("paint", Keys("LeftControl", "O") + "dialog line_XYAct.txt\nframe");
        Assert.Equal(saved, Points());
    }

    [Fact]
    public void FieldImageSizeAndPositionAreKeptForTheNextStart()
    {
        using var run = new HostRun();
        var png = new byte[33];
        new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R',
            0, 0, 1, 64, 0, 0, 0, 200 }.CopyTo(png, 0);
        File.WriteAllBytes(System.IO.Path.Combine(run.Dir, "field.png"), png);
        // PosY gets text that is no number; the position kept afterwards still has y 1.
        string sets = "type SizeX 2.5\nclick PaintLine SetSizeX SizeX\ntype SizeY 1.5\nclick PaintLine SetSizeY SizeY\n"
            + "type PosX -3\nclick PaintLine SetPosX PosX\ntype PosY abc\nclick PaintLine SetPosY PosY\n";
        // The Field takes the chosen image's pixel size as its sizeDelta.
        run.Run("paint", "click PaintLine SelectImage\ndialog field.png\n" + sets + "frame");
        Assert.Equal(new Vector2(320, 200), HostRun.Get<RawImage>("Field").rectTransform.sizeDelta);
        // Restarting shows that the image, scale and position come back from the previous start.
        run.Run("paint", "frame");
        var field = HostRun.Get<RawImage>("Field");
        Assert.Equal(320, field.texture.width);
        Assert.Equal(new Vector3(2.5f, 1.5f, 1), field.transform.localScale);
        Assert.Equal(new Vector3(-3, 1, 0), field.transform.position);
        Assert.Contains("Field: Pos[-3, 1], Siz[2.5, 1.5]", run.More("print FieldInfo"));
    }

    [Fact]
    public void UploadSendsTheLastArcFileToTheFtpServer()
    {
        using var ftp = new FtpServer();
        using var run = new HostRun();
        string setup = "scroll 0.5\n" + Stroke(Arc) + $"type IP {ftp.Address}\ntype User {FtpServer.User}\ntype Pass {FtpServer.Pass}\n"
            + "click PaintLine SetIP IP\nclick PaintLine SetUser User\nclick PaintLine SetPass Pass\n";
        // Ctrl+B uploads the arc file last saved, naming it without the extension.
        run.Run("paint", setup + "click PaintLine SaveData\ndialog route\nframe\ndown LeftControl\n" + Keys("B"));
        Assert.Equal(File.ReadAllBytes(System.IO.Path.Combine(run.Dir, "route.txt")), File.ReadAllBytes(System.IO.Path.Combine(ftp.Dir, "route")));
        // no save yet in this session: the upload waits for the save it asks for
        run.Run("paint", setup + "down LeftControl\n" + Keys("B") + "up LeftControl\ndialog first\nframe");
        Assert.Equal(File.ReadAllBytes(System.IO.Path.Combine(run.Dir, "first.txt")), File.ReadAllBytes(System.IO.Path.Combine(ftp.Dir, "first")));
    }

    [Fact]
    public void ZoomPanAndMenus()
    {
        using var run = new HostRun();
        // Holding Z turns the wheel into zoom, so the radius stays at 0.5 and the camera's size
        // becomes 4. A middle-button drag of 60 px right then moves the camera against the drag,
        // to x -0.4.
        run.Run("paint", At(0, 0) + "frame\ndown Z\nscroll 1\nframe\nup Z\nframe\ndown Mouse2\nframe\nmouse 460 300\nframe\nup Mouse2\nframe\n"
            + "click PaintLine ActivateMenu FieldMenu");
        var cam = HostRun.Get<Camera>("Camera");
        Assert.Equal(4, cam.orthographicSize);
        Assert.Equal(0.5f, Paint.EraseRadius);
        Assert.Equal(-0.4f, cam.transform.position.x, 4);
        // ActivateMenu and DeactivateMenu show and hide the menu named by their argument.
        Assert.True(Engine.Find("FieldMenu").activeSelf);
        run.More("click PaintLine DeactivateMenu FieldMenu");
        Assert.False(Engine.Find("FieldMenu").activeSelf);
    }
}
