/*
 * Drives the "map" scene through HostRun scripts of newline-separated commands such as frame,
 * click, type, dialog and print. It then checks the printed values, the engine objects and the
 * files written. Most tests start from Loaded, which writes a route to route.txt, picks it in the
 * opening file dialog and runs one frame. They then keep sending commands with More on the same
 * run, while a later Run call starts the scene again on that run. Time.timeScale tells whether a
 * file dialog is holding the scene paused, and route files hold one number per line, as described
 * above Square.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
    // Count, then x, y, action, power a waypoint, then start x, y and bot size x, y, z.
    const string Square = "4\n0\n0\n0\n1\n3\n0\n0\n2\n3\n3\n1\n3\n6\n3\n0\n7\n1.5\n2.5\n0.5\n0.5\n1\n";
    /// <summary>
    /// This is the route a new file gets: waypoints (0, 0) and (3, 0) with action 0 and power 1,
    /// start (16.45, 5.6) and bot size 1, 1, 1. An empty file loads the same two waypoints.
    /// </summary>
    const string Default = "2\n0\n0\n0\n1\n3\n0\n0\n1\n16.45\n5.6\n1\n1\n1\n";

    /// <summary>
    /// Writes the route to route.txt in the working directory, answers the opening dialog with it,
    /// and runs one frame and then any extra commands; output receives everything printed. The
    /// caller owns the returned run and disposes it with using.
    /// </summary>
    static HostRun Loaded(string route, out string output, string more = "")
    {
        var run = new HostRun();
        File.WriteAllText("route.txt", route);
        output = run.Run("map", "dialog route.txt\nframe\n" + more);
        return run;
    }

    /// <summary>
    /// Looked up anew on each use, so it follows the scene after a Run restarts it.
    /// </summary>
    static Transform Robot => Engine.Find("MovingRobot").transform;

    /// <summary>
    /// Positions are compared within 1e-4 units, since driving steps of a thirteenth leave rounding
    /// error.
    /// </summary>
    static void Near(Vector3 want, Vector3 got) => Assert.True(Vector3.Distance(want, got) < 1e-4f, want + " != " + got);

    [Fact]
    public void StartOpensTheDialogWithTimePausedThenLoadsTheChosenRoute()
    {
        using var run = new HostRun();
        File.WriteAllText("route.txt", Square);
        // While the dialog is open the scene stays paused: three frames pass with timeScale still
        // 0.
        Assert.Contains("[dialog] load: Select TXT Output", run.Run("map", "frame 3"));
        Assert.Equal(0, Time.timeScale);
        // Choosing the file loads all three parts of it, resumes time and swaps the menu cover for
        // the game menu.
        string o = run.More("dialog route.txt\nframe\nprint Route Waypoints\nprint MapMenu StartPos\nprint FollowLine BotSize");
        Assert.Contains("Route.Waypoints = [(0, 0, 0, 1), (3, 0, 0, 2), (3, 3, 1, 3), (6, 3, 0, 7)]", o);
        Assert.Contains("MapMenu.StartPos = (1.5, 2.5, 0)", o);
        Assert.Contains("FollowLine.BotSize = (0.5, 0.5, 1)", o);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Engine.Find("GameMenu").activeSelf && !Engine.Find("MenuCover").activeSelf);
    }

    [Fact]
    public void CancelledStartShowsPleaseSelectFile()
    {
        using var run = new HostRun();
        // Cancelling the opening dialog logs the message and still resumes time; print shows the
        // line break escaped.
        Assert.Contains("DebugText: Please Select File\\n", run.Run("map", "cancel\nframe\nprint DebugText"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void NewFileSaveAsSaveAndQuitWriteTheRoute()
    {
        // A cancelled New File leaves the loaded file as it was.
        using var run = Loaded(Square, out _, "click MapMenu CreateNewFile\nframe\ncancel\nframe\nclick MapMenu CreateNewFile\nframe");
        // After the cancel, the second New File is left waiting in its dialog, so route.txt is
        // unchanged and time is paused.
        Assert.Equal(Square, File.ReadAllText("route.txt"));
        Assert.Equal(0, Time.timeScale);
        // Naming the new file writes the default route to new.txt, while Save As afterwards writes
        // the route still loaded, Square, to copy.txt.
        run.More("dialog new\nframe\nclick MapMenu SaveAs\nframe\ndialog copy\nframe");
        Assert.Equal(Default, File.ReadAllText("new.txt"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(Square, File.ReadAllText("copy.txt"));
        File.Delete("copy.txt");
        // Save writes without a dialog to the file last chosen by Save As, which is why the
        // deleted copy.txt comes back.
        run.More("click MapMenu Save");
        Assert.Equal(Square, File.ReadAllText("copy.txt"));
        // Quit saves before asking the engine to quit. Only the bot's x size, the third value from
        // the end, changes, from 0.5 to 2.
        run.More("type XSize 2\nclick MapMenu UpdateXSize XSize\nclick MapMenu Quit");
        Assert.True(Engine.QuitRequested);
        Assert.Equal(Square.Replace("\n0.5\n0.5\n1\n", "\n2\n0.5\n1\n"), File.ReadAllText("copy.txt"));
    }

    [Fact]
    public void ASavedFileLoadsBack()
    {
        // An empty file gets the default route; the route saved after edits loads back as it was.
        using var run = Loaded("", out string o, "print Route Waypoints");
        Assert.Contains("Route.Waypoints = [(0, 0, 0, 1), (3, 0, 0, 1)]", o);
        var menu = HostRun.Get<MapMenu>("MapMenu");
        // The fields are set directly on the loaded menu rather than through its inputs, so Save
        // writes whatever the menu holds.
        menu.Path.Waypoints = new[] { new Vector4(0, 0, 0, 1), new Vector4(1.25f, -0.5f, 2, 3), new Vector4(-4, 2.75f, 1, 4) };
        menu.StartPos = new Vector3(0.1f, 7.3f);
        menu.Robot.BotSize = new Vector3(0.7f, 0.9f, 1.1f);
        run.More("click MapMenu Save");
        // Run restarts the scene on the same run and reloads route.txt, so the values printed
        // below come from the saved file.
        o = run.Run("map", "dialog route.txt\nframe\nprint Route Waypoints\nprint MapMenu StartPos\nprint FollowLine BotSize");
        Assert.Contains("Route.Waypoints = [(0, 0, 0, 1), (1.25, -0.5, 2, 3), (-4, 2.75, 1, 4)]", o);
        Assert.Contains("MapMenu.StartPos = (0.1, 7.3, 0)", o);
        Assert.Contains("FollowLine.BotSize = (0.7, 0.9, 1.1)", o);
    }

    [Fact]
    public void BotSizeInputsScaleTheHitBox()
    {
        using var run = Loaded(Square, out _);
        // Each typed value reaches BotSize through its Update button; the frame that follows lets
        // the hit box take the new scale.
        string o = run.More("type XSize 2\nclick MapMenu UpdateXSize XSize\ntype YSize 1.5\nclick MapMenu UpdateYSize YSize\n" +
            "type ZSize 0.25\nclick MapMenu UpdateZSize ZSize\nframe\nprint FollowLine BotSize\nprint HitBox localScale");
        Assert.Contains("FollowLine.BotSize = (2, 1.5, 0.25)", o);
        Assert.Contains("HitBox.localScale = (2, 1.5, 0.25)", o);
    }

    [Fact]
    public void TheLegsOfAKnownRouteHaveTheirDistancesAndClockwiseAngles()
    {
        using var run = Loaded(Square, out string o, "print Route Distances\nprint Route Angles");
        // There is one entry per waypoint, each for the leg that ends there; the first has no leg
        // and holds 0. Every leg of Square is 3 long.
        Assert.Contains("Route.Distances = [0, 3, 3, 3]", o);
        // Turns count clockwise as positive. At (3, 0) the heading goes from +x to +y, a left
        // turn, so -90; at (3, 3) it goes back to +x, so 90; (6, 3) needs no turn.
        Assert.Contains("Route.Angles = [0, -90, 90, 0]", o);
    }

    [Fact]
    public void TestRunDrivesTheDrawnRouteLegByLegAndStartsOver()
    {
        // Steps of a thirteenth (their sums miss the totals): 13 turning steps (none on the first),
        // 13 driving steps, and a frame to end the leg.
        using var run = Loaded(Square, out _, "set FollowLine increments 13\nclick MapMenu TestRun");
        // Each entry gives the frames to run, then where the robot must be and its z angle. After
        // the last leg, one frame puts it back at the origin and the first leg repeats.
        var want = new[] { (14, new Vector3(3, 0), 0), (27, new Vector3(3, 3), 90), (27, new Vector3(6, 3), 0), (1, Vector3.zero, 0), (14, new Vector3(3, 0), 0) };
        foreach (var (frames, at, angle) in want)
        {
            run.More("frame " + frames);
            Near(at, Robot.position);
            Assert.Equal(angle, Mathf.RoundToInt(Robot.eulerAngles.z));
        }
        // A second TestRun click stops the run: twenty more frames later the robot is still at the
        // origin facing +x.
        run.More("frame 2\nclick MapMenu TestRun\nframe 20");
        Assert.Equal((Vector3.zero, Vector3.right), (Robot.position, Robot.right));
    }

    [Fact]
    public void GenerateSpawnsAGhostAtEachLegsStartFacingAlongIt()
    {
        using var run = Loaded(Square, out _, "set FollowLine Generate true\nframe 2");
        // Ghosts are spawned robot copies, found by their clone name in creation order.
        var ghosts = Engine.Objects.Where(g => g.name == "Robot(Clone)").Select(g => g.transform).ToList();
        // Four waypoints make three legs, so there are three ghosts.
        Assert.Equal(3, ghosts.Count);
        var want = new[] { (Vector3.zero, Vector3.right), (new Vector3(3, 0), Vector3.up), (new Vector3(3, 3), Vector3.right) };
        for (int i = 0; i < 3; i++)
        {
            // Only x and y are compared; the cast drops z.
            Near(want[i].Item1, (Vector2)ghosts[i].position);
            Near(want[i].Item2, ghosts[i].right);
        }
    }

    [Fact]
    public void AHitBoxEnteringAWallShowsTheErrorInRedAndAMarkerFor5s()
    {
        // This route is two waypoints along +x to (12, 0), with start (0, 0) and bot size 1. In
        // this scene the hit box meets a wall at x = 9.
        using var run = Loaded("2\n0\n0\n0\n1\n12\n0\n0\n1\n0\n0\n1\n1\n1\n", out _, "click MapMenu TestRun\nframe 3");
        // Three frames into the test run, nothing has been hit yet.
        Assert.Equal("", HostRun.Get<TMPro.TextMeshProUGUI>("DebugText").text);
        // The hit is reported on the fourth frame. A second TestRun click and 249 more frames
        // leave the marker in place, and it is gone one frame later.
        string o = run.More("frame\nprint DebugText\nprint DebugText color\nprint HitError(Clone) position\nclick MapMenu TestRun\nframe 249");
        Assert.Contains("DebugText: Error: Robot hit at 9, 0 from start location\\n", o);
        Assert.Contains("DebugText.color = RGBA(1.000, 0.000, 0.000, 1.000)", o);
        Assert.Contains("HitError(Clone).position = (9, 0, 0)", o);
        Assert.NotNull(Engine.Find("HitError(Clone)"));
        run.More("frame");
        Assert.Null(Engine.Find("HitError(Clone)"));
    }

    [Fact]
    public void MessagesShowOnceAndDrainOnePerDisplayTime()
    {
        using var run = new HostRun();
        run.Run("map", "cancel\nframe");
        // A zero and a negative time are set after 0.5; the drain counts asserted below are what
        // the scene must show after all three calls.
        DebugDisplayManager.SetDisplayTime(0.5f);
        DebugDisplayManager.SetDisplayTime(0);
        DebugDisplayManager.SetDisplayTime(-1);
        DebugDisplayManager.Log("Please Select File");
        DebugDisplayManager.Log("Second");
        var text = HostRun.Get<TMPro.TextMeshProUGUI>("DebugText");
        run.More("frame");
        // Both messages logged before the frame are shown together, each followed by a line break.
        Assert.Equal("Please Select File\nSecond\n", text.text);
        // Runs up to 60 frames and returns the 1-based count at which the text first equals left.
        // First throws, failing the test, if that never happens.
        int Drain(string left) => Enumerable.Range(1, 60).First(i => { run.More("frame"); return text.text == left; });
        Drain("Second\n");
        // The second message leaves 25 frames after the first one did.
        Assert.Equal(25, Drain(""));
    }

    [Fact]
    public void MarkersShowTheirPowerSpriteAndTurnWithTheCameraThatTurnsPansAndZooms()
    {
        // The mouse starts at 400, 300, so the drags below are measured from there.
        using var run = Loaded(Square, out _, "mouse 400 300\nframe");
        var markers = Enumerable.Range(0, Engine.Find("Route").transform.childCount)
            .Select(i => Engine.Find("Route").transform.GetChild(i).GetComponent<PowerStatus>()).ToList();
        // Each marker's sprite follows its waypoint's power; the fourth, with power 7, shows
        // Power5.
        Assert.Equal(new[] { "Power1", "Power2", "Power3", "Power5" }, markers.Select(m => m.Display.sprite.name));
        // Fire2: 60 px right turns the pivot 30°, 20 px up tilts the camera 10°.
        run.More("down Mouse1\nmouse 460 300\nframe\nmouse 460 320\nframe\nup Mouse1\nframe");
        // The pivot yaws and the camera pitches. 350 is the -10° tilt, and the camera also carries
        // the pivot's 30° yaw.
        Assert.Equal("(0, 30, 0) (350, 30, 0)", Script.Format(Engine.Find("CamPivot").transform.eulerAngles) + " " + Script.Format(Camera.main.transform.eulerAngles));
        // The camera's right now points to -z: the icon looks along it with z made positive.
        Vector3 right = Camera.main.transform.right;
        // Yawed 30°, the camera's right is about (0.87, 0, -0.5), so its z is well below zero.
        Assert.True(right.z < -0.4f);
        Near(new Vector3(right.x, right.y, -right.z), Engine.Find("Route").transform.GetChild(2).GetComponent<PowerStatus>().Container.transform.forward);
        // Fire3 pans the pivot against the mouse; the wheel moves it along the view.
        var pivot = Engine.Find("CamPivot").transform;
        // The mouse returns from 460, 320 to 400, 300, a move of -60 and -20 px. The pivot
        // therefore goes 0.6 along its right and 0.2 along the camera's up: 0.01 unit a pixel,
        // against the drag.
        run.More("down Mouse2\nmouse 400 300\nframe\nup Mouse2\nframe");
        Near(pivot.right * 0.6f + Camera.main.transform.up * 0.2f, pivot.position);
        Vector3 before = pivot.position;
        run.More("scroll 1\nframe");
        // One wheel step moves the pivot 2 units along the camera's forward.
        Near(before + Camera.main.transform.forward * 2, pivot.position);
    }
}
