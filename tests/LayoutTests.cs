/*
 * Exercises the route editor of the "layout" scene as a user would, through script lines for
 * mouse, keys, clicks, typing, dialogs and frames, then reads the results from the
 * AutoLayoutEditor's parts, printed texts and the files written in the run's directory. Start
 * cancels the field-image dialog the first frame opens; Drag, Click and Keys build input
 * sequences. In the default view one world unit is 60 pixels and the origin is pixel (400, 300),
 * so (4, 2) is pixel (640, 420). Several tests build the scene again with Run in the same HostRun
 * to see what a new start restores.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Scene "layout": the route editor's jobs, driven as a user would.</summary>
public class LayoutTests
{
    /// <summary>The first frame asks for a field image: cancelled.</summary>
    const string Start = "frame\ncancel\nframe 3\n";

    /// <summary>Mouse0 held from pixel (x, y0) to (x, y1), a frame at each step, then two still frames.</summary>
    static string Drag(int x, int y0, int y1, int step) =>
        $"mouse {x} {y0}\nframe\ndown Mouse0\n" +
        string.Concat(Enumerable.Range(1, (y1 - y0) / step).Select(i => $"mouse {x} {y0 + i * step}\nframe\n")) + "frame 2\nup Mouse0\nframe\n";

    /// <summary>
    /// The modifier goes down before the button and up after it, so the click frame sees it held:
    /// with LeftShift the lines are mouse, frame, down LeftShift, down Mouse0, frame, up Mouse0, up
    /// LeftShift, frame.
    /// </summary>
    static string Click(int x, int y, string button = "Mouse0", string with = null) =>
        $"mouse {x} {y}\nframe\n" + (with != null ? $"down {with}\n" : "") + $"down {button}\nframe\nup {button}\n" +
        (with != null ? $"up {with}\n" : "") + "frame\n";

    /// <summary>
    /// Holds the key for the given number of frames; Keys("S", null, 50) keeps S down for 50
    /// frames.
    /// </summary>
    static string Keys(string key, string with, int frames = 1) =>
        (with != null ? $"down {with}\n" : "") + $"down {key}\nframe {frames}\nup {key}\n" + (with != null ? $"up {with}\n" : "") + "frame\n";

    static AutoLayoutEditor Edit => HostRun.Get<AutoLayoutEditor>("AutoLayoutEditor");
    /// <summary>
    /// The first line part and the first curve part in chain order; in the default chain these are
    /// parts 0 and 1.
    /// </summary>
    static PathCurve Line => (PathCurve)Edit.Parts.First(p => p is PathCurve);
    static PathCreator Curve => (PathCreator)Edit.Parts.First(p => p is PathCreator);
    /// <summary>The texts under an object, '|' after each.</summary>
    static string Texts(HostRun run, string obj = "PartsList") =>
        string.Concat(run.More("print " + obj).Split('\n').Where(l => l.Contains(": ")).Select(l => l.Substring(l.IndexOf(": ") + 2).Trim() + "|"));

    /// <summary>
    /// Compares x and y to three decimals and ignores z.
    /// </summary>
    static void Near(float x, float y, Vector3 p)
    {
        Assert.Equal(x, p.x, 3);
        Assert.Equal(y, p.y, 3);
    }

    [Fact]
    public void StartBuildsTheChainFromTypesWithMarkersTrailsAndRows()
    {
        using var run = new HostRun();
        string shown = run.Run("layout", Start + "show");
        Assert.Contains("Marker0(Clone) line 9: (0, 0, 0) (0.5, 0, 0)", shown);
        Assert.Contains("CurvePart(Clone) line 16: (4, 2, 0) (4, 2, 0) (4.4232, 2.2662, 0)", shown);
        // The default chain is a line, active, then a curve.
        Assert.Equal("Type: <LINE>|Active|Type: <CURVE>|In Active|", Texts(run));
        // The curve's second anchor starts at (7, 2).
        Near(7, 2, HostRun.Get<Transform>("Anchor(Clone)#1").position);
    }

    [Fact]
    public void LinePartDragsTagsInsertsAndDeletesWaypoints()
    {
        using var run = new HostRun();
        // Hovering the waypoint at (4, 2) shows its properties; Dist 2.828427 is √8, the distance
        // from (2, 0) to (4, 2).
        run.Run("layout", Start + "mouse 640 420\nframe\n");
        Assert.Equal("Dist: 2.828427|Rot: 0|Act: 0|Bias: 1|X: 4|Y: 2|", Texts(run, "LineProps"));
        // The drag goes from pixel y 420 to 480 in 5 steps of 12, world y 2 to 3; the key presses
        // then turn the waypoint's last two values from 0 and 1 into 1 and 1.3.
        run.More(Drag(640, 420, 480, 12) + Keys("W", "LeftControl") + Keys("W", "LeftControl") + Keys("W", "LeftAlt") +
                 Keys("S", null, 50) + Keys("X", null, 20));
        Assert.Equal("(0, 0, 0, 1) (2, 0, 0, 1) (4, 3, 1, 1.3)", string.Join(" ", Line.Waypoints.Select(w => Script.Format(w))));
        Assert.Contains("Marker1(Clone).position = (4, 3, 0)", run.More("print Marker1(Clone) position"));
        // Shift-click at pixel (580, 390), world (3, 1.5), inserts a waypoint there, before (4,
        // 3).
        run.More(Click(580, 390, "Mouse0", "LeftShift"));
        Near(3, 1.5f, Line.Waypoints[2]);
        // After the two right-clicks three waypoints remain.
        run.More(Click(580, 390, "Mouse1") + Click(520, 300, "Mouse1"));
        Assert.Equal(3, Line.Waypoints.Length);
        // Nearest (2, 0), whose previous neighbour is the nearer: the point goes between the two.
        run.More(Click(508, 288, "Mouse0", "LeftShift"));
        Assert.Equal("(0, 0, 0, 1) (1.8, -0.2, 0, 1) (2, 0, 0, 1)", string.Join(" ", Line.Waypoints.Take(3).Select(w => Script.Format(w))));
    }

    [Fact]
    public void CurvePartAddsSplitsDragsAndDeletesAnchorsAndKeepsTheNextPartJoined()
    {
        using var run = new HostRun();
        // Size 7.5: world (x, y) is pixel (400 + 40x, 300 + 40y).
        run.Run("layout", Start + "click PartRow(Clone)#1 SetActive\nclick AutoLayoutEditor AddLine\nmouse 400 300\nscroll -1.25\nframe 2\n" +
                          Click(640, 180, "Mouse0", "LeftShift") + Click(626, 416, "Mouse0", "LeftShift"));
        // 10 points are three segments, 3 * 3 + 1, and the second click split the first segment,
        // becoming anchor 1.
        Assert.Equal(10, Curve.path.NumPoints);
        Near(5.65f, 2.9f, HostRun.Get<Transform>("Anchor(Clone)#1").position);
        Assert.Contains("Last Act: 0", run.More("print LastActl"));
        // Moves the anchor at (6, -3) up 40 px, one unit, and the control point at (8, 1) down 20
        // px, half a unit.
        run.More(Drag(640, 180, 220, 4) + Drag(720, 340, 320, -4));
        Near(6, -2, HostRun.Get<Transform>("Anchor(Clone)#3").position);
        Near(8, 0.5f, HostRun.Get<Transform>("Control(Clone)#4").position);
        // The added line part still starts where the curve now ends.
        Near(Curve.EndPoint.x, Curve.EndPoint.y, Edit.Parts[2].transform.position);
        // Right-clicks at world (5.65, 2.9) and (4, 2) leave 7 points, 3 * 2 + 1, one segment
        // fewer, with the first point still 4, 2 from the part's position.
        run.More(Click(626, 416, "Mouse1") + Click(560, 380, "Mouse1"));
        Assert.Equal(7, Curve.path.NumPoints);
        Near(4, 2, Curve.path[0] - Curve.transform.position);
    }

    [Fact]
    public void CurvePartSavesToItsFileAndLoadsItBack()
    {
        using var run = new HostRun();
        // Sets the part's P field to curve.txt and saves; the file holds three lines per path
        // point.
        run.Run("layout", Start + "set CurvePart(Clone) P curve.txt\nclick CurvePart(Clone) Save\nframe");
        string saved = Curve.SaveLines, export = Curve.OutPutLines;
        Assert.Equal(3 * Curve.path.NumPoints, File.ReadAllLines("curve.txt").Length);
        // Adds an anchor at pixel (820, 420), world (7, 2), then reloads the file, which must undo
        // it in both save and export text.
        run.More("click PartRow(Clone)#1 SetActive\n" + Click(820, 420, "Mouse0", "LeftShift") + "click CurvePart(Clone) LoadPoints\nframe 2");
        Assert.Equal(saved, Curve.SaveLines);
        Assert.Equal(export, Curve.OutPutLines);
    }

    [Fact]
    public void WideSpacingLeavesOneArcOrNoneAndThePartEndsWhereItsArcsEnd()
    {
        using var run = new HostRun();
        string spacing(float s) => $"click PartRow(Clone)#1 SetActive\ntype Spacing {s}\nclick AutoLayoutEditor ChangeSpacing Spacing\nframe 2\n";
        run.Run("layout", Start + "click PartRow(Clone)#1 SetActive\nclick AutoLayoutEditor AddLine\nframe 2");
        // At spacing 1.2 six points remain and at 2 none, with the end point back at the part's
        // start (4, 2); neither may throw.
        Assert.DoesNotContain("Exception", run.More(spacing(1.2f)));
        Assert.Equal(6, Curve.TotalPoints);
        Assert.StartsWith("0\n0\n0\n0\n74.8", Curve.OutPutLines);
        Assert.DoesNotContain("Exception", run.More(spacing(2)));
        Assert.Equal(0, Curve.TotalPoints);
        Near(4, 2, Curve.EndPoint);
    }

    [Fact]
    public void PartsListRowsSwitchActivateRemoveAndAdd()
    {
        using var run = new HostRun();
        // SwitchUp on row 1 swaps the two rows, putting the curve first.
        run.Run("layout", Start + "click PartRow(Clone)#1 SwitchUp\n");
        Assert.Equal("Type: <CURVE>|In Active|Type: <LINE>|Active|", Texts(run));
        // SwitchDown on row 0 swaps them back; then the curve row is made active and TypePath
        // names it.
        run.More("click PartRow(Clone)#0 SwitchDown\nclick PartRow(Clone)#1 SetActive\n");
        Assert.Equal("Type: <LINE>|In Active|Type: <CURVE>|Active|", Texts(run));
        Assert.Contains("<Curve>", run.More("print TypePath"));
        // Adds a line, removes row 0 and adds a curve: the active curve first, then the two added
        // parts.
        run.More("click AutoLayoutEditor AddLine\nframe 2\nclick PartRow(Clone)#0 RemoveIndex\nclick AutoLayoutEditor AddCurve\nframe 2");
        Assert.Equal("Type: <CURVE>|Active|Type: <LINE>|In Active|Type: <CURVE>|In Active|", Texts(run));
    }

    [Fact]
    public void SwitchingRowsReordersAndJoinsThePartsAndKeepsTheirPoints()
    {
        using var run = new HostRun();
        run.Run("layout", Start + "frame 3");
        // Snapshots the save text, the export and the line's waypoints before the swap.
        string saved = Edit.SaveOut, export = Edit.TotalOutput, waypoints = Script.Format(Line.Waypoints);
        run.More("click PartRow(Clone)#1 SwitchUp\nframe 5");
        Assert.Equal(new[] { 0, 1 }, Edit.Parts.Select(p => p.Index));
        Assert.Equal(waypoints, Script.Format(Line.Waypoints));
        // The curve now starts at the origin and the line where the curve ends.
        Near(0, 0, Curve.transform.position);
        Near(Curve.EndPoint.x, Curve.EndPoint.y, Line.transform.position);
        // The export keeps its first line, then lists each part's lines in the new order.
        Assert.Equal(export.Split('\n')[0] + "\n" + Curve.OutPutLines + Line.OutPutLines, Edit.TotalOutput);
        run.More("click PartRow(Clone)#0 SwitchDown\nframe 5");
        Assert.Equal(new[] { AutoPart.AutoType.Line, AutoPart.AutoType.Curve }, Edit.Parts.Select(p => p.Type));
        // Swapping back restores the save and export text exactly.
        Assert.Equal(saved, Edit.SaveOut);
        Assert.Equal(export, Edit.TotalOutput);
    }

    [Fact]
    public void EachPartStartsAtTheEndOfThePartBefore()
    {
        using var run = new HostRun();
        // Adds a line, removes the first part and holds Space three frames; the remaining parts
        // must be renumbered and joined.
        run.Run("layout", Start + "click AutoLayoutEditor AddLine\nframe 2\nclick PartRow(Clone)#0 RemoveIndex\ndown Space\nframe 3\nup Space");
        Assert.Equal(new[] { 0, 1 }, Edit.Parts.Select(p => p.Index));
        Near(Edit.Parts[0].EndPoint.x, Edit.Parts[0].EndPoint.y, Edit.Parts[1].transform.position);
    }

    [Fact]
    public void SaveSaveAsLoadFileAndClearSaveSettings()
    {
        using var run = new HostRun();
        // The first Save has no file yet and asks, so answering route writes route.txt; SaveAs
        // switches to route3, which the second Save writes.
        run.Run("layout", Start + "click AutoLayoutEditor Save\ndialog route\nframe 2\nclick AutoLayoutEditor AddLine\nframe 3\n" +
                          "click AutoLayoutEditor SaveAs\ndialog route3\nframe 2\nclick AutoLayoutEditor Save\nframe 2\n");
        // Each save starts with the number of parts: 2, then 3 after AddLine.
        Assert.StartsWith("2\n", File.ReadAllText("route.txt"));
        Assert.StartsWith("3\n", File.ReadAllText("route3.txt"));
        run.More("click AutoLayoutEditor LoadFile\nframe\ndialog route.txt\nframe 3");
        Assert.Equal(2, Edit.Parts.Count);
        Assert.Equal("Type: <LINE>|Active|Type: <CURVE>|In Active|", Texts(run));
        // ClearSaveSetts forgets the file, so Save asks again.
        Assert.Contains("[dialog] save", run.More("click AutoLayoutEditor ClearSaveSetts\nclick AutoLayoutEditor Save\ncancel\nframe"));
        // An address with no port and no server must not throw.
        Assert.DoesNotContain("Exception", run.More("type Address robot\nclick AutoLayoutEditor UploadOutput"));
        // A fresh start after the cleared settings must not throw ArgumentException.
        Assert.DoesNotContain("ArgumentException", run.Run("layout", "frame"));
    }

    [Fact]
    public void SavedRouteLoadsBackTheSameAtTheNextStart()
    {
        using var run = new HostRun();
        // With the curve active, drags from world (3, 0) to (3, 1), then saves to route.txt.
        run.Run("layout", Start + "click PartRow(Clone)#1 SetActive\n" + Drag(580, 300, 360, 4) +
                          "click AutoLayoutEditor Save\ndialog route\nframe 2");
        string saved = File.ReadAllText("route.txt");
        // A new start loads the saved route, so its save text matches the file.
        run.Run("layout", Start + "frame");
        Assert.Equal(saved, Edit.SaveOut);
        Assert.Equal(new[] { AutoPart.AutoType.Line, AutoPart.AutoType.Curve }, Edit.Parts.Select(p => p.Type));
    }

    [Fact]
    public void ExportWritesTheCountLineThenEachPartsLines()
    {
        using var run = new HostRun();
        run.Run("layout", Start + "click AutoLayoutEditor SaveOutput\ndialog out\nframe 2");
        var lines = File.ReadAllLines("out.txt");
        // The first line counts the lines that follow.
        Assert.Equal(lines.Length - 1, int.Parse(lines[0]));
        Assert.Equal(Edit.TotalOutput, File.ReadAllText("out.txt"));
        Assert.Equal(new[] { "2", "-45", "0", "1", "0", "0" }, lines.Skip(7).Take(6));
    }

    [Fact]
    public void UploadSendsTheExportToTheFtpServer()
    {
        using var run = new HostRun();
        using var ftp = new FtpServer();
        // The upload goes into paths/ under the server root, which must already exist.
        Directory.CreateDirectory(System.IO.Path.Combine(ftp.Dir, "paths"));
        string local = System.IO.Path.Combine(run.Dir, "out");
        run.Run("layout", Start + $"click AutoLayoutEditor SaveOutput\ndialog {local}\nframe 2\ntype Address {ftp.Address}\n" +
                          $"type UserName {FtpServer.User}\ntype PassWord {FtpServer.Pass}\ntype FolderPath paths/\nclick AutoLayoutEditor UploadOutput");
        // The uploaded file is byte for byte the local export, named with the .txt the save added.
        Assert.Equal(File.ReadAllBytes(local + ".txt"), File.ReadAllBytes(System.IO.Path.Combine(ftp.Dir, "paths", "out.txt")));
    }

    [Fact]
    public void FieldImageIsSizedMovedScaledTurnedAndRestored()
    {
        using var run = new HostRun();
        var png = new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 2, 128, 0, 0, 1, 64 };
        File.WriteAllBytes("field.png", png);
        // For each entry builds lines such as "type XPos 2" and "click AutoLayoutEditor SetXPos
        // XPos".
        string set = string.Concat(new[] { "XPos 2", "YPos -1.5", "XScale 0.02", "YScale 0.03", "Rot 90" }
            .Select(s => $"type {s}\nclick AutoLayoutEditor Set{s.Split(' ')[0]} {s.Split(' ')[0]}\n"));
        run.Run("layout", "frame\ncancel\nframe\nclick AutoLayoutEditor LoadImageNewFile\ndialog field.png\nframe 2\n" + set);
        void Check()
        {
            var field = HostRun.Get<RectTransform>("Field");
            Assert.Equal(new Vector2(640, 320), field.sizeDelta);
            Assert.Equal("(2, -1.5, 1) (0.02, 0.03, 1) (0, 0, 90)", string.Join(" ", new[] { field.position, field.localScale, field.eulerAngles }.Select(v => Script.Format(v))));
        }
        Check();
        // A new start must restore size, position, scale and rotation.
        run.Run("layout", "frame 2");
        Check();
    }

    [Fact]
    public void WidthAndSpacingAreStoredMenusSwitchAndResetQuits()
    {
        using var run = new HostRun();
        run.Run("layout", Start + "type Width 0.5\nclick AutoLayoutEditor ChangeWidth Width\nclick PartRow(Clone)#1 SetActive\n" +
                          "type Spacing 0.25\nclick AutoLayoutEditor ChangeSpacing Spacing\nclick AutoLayoutEditor UpdateMenuTo 1\nframe");
        // UpdateMenuTo 1 leaves only the second of the three menus active.
        Assert.Equal(new[] { false, true, false }, Edit.Menus.Select(m => m.activeSelf));
        run.Run("layout", Start);
        // Width and spacing survive a new start.
        Assert.Equal(0.5f, Line.WidthTrail);
        Assert.Equal(0.25f, Curve.Placer.spacing);
        // ResetPref quits and leaves PlayerPrefs.json an empty object.
        Assert.Contains("[quit]", run.Run("layout", "click AutoLayoutEditor ResetPref\nframe"));
        Assert.Equal("{}", File.ReadAllText("PlayerPrefs.json"));
    }

    [Fact]
    public void CameraPansWithFire3AndZoomsWithTheWheel()
    {
        using var run = new HostRun();
        // Middle-button drag of 100 px in +x and 10 px in +y, then a scroll of -1.25.
        run.Run("layout", Start + "mouse 400 300\nframe\ndown Mouse2\n" + string.Concat(Enumerable.Range(1, 5).Select(i => $"mouse {400 + 20 * i} {300 + 2 * i}\nframe\n")) +
                          "up Mouse2\nmouse 300 300\nframe\nscroll -1.25\nframe");
        // XA moved opposite the drag at 0.01 world unit per pixel: -1 for 100 px, -0.1 for 10 px.
        Near(-1, -0.1f, HostRun.Get<Transform>("XA").position);
        // The -1.25 scroll sets the orthographic size to 7.5.
        Assert.Equal(7.5f, HostRun.Get<Camera>("MainCamera").orthographicSize, 4);
    }

    [Fact]
    public void SwapLayoutToTheConfigEditorAndBackKeepsTheRoute()
    {
        using var run = new HostRun();
        run.Run("layout", Start + "click AutoLayoutEditor AddLine\nframe 2\nclick AutoLayoutEditor SwapLayout\nframe");
        var cam = HostRun.Get<Camera>("MainCamera");
        // The config view: a perspective camera at OtherCamPos, with the other editor active.
        Assert.False(cam.orthographic);
        Assert.Equal(Edit.OtherCamPos.transform.position, cam.transform.position);
        Assert.True(Edit.OtherEditor.activeSelf);
        var before = Edit.Parts.ToList();
        // cancel answers the load dialog the config editor opens, before swapping back.
        run.More("cancel\nframe\nclick ConfigBotEditor SwapLayout\nframe 2");
        Assert.True(cam.orthographic && Edit.gameObject.activeSelf);
        // The same part objects come back in the same order, with the line added before the swap.
        Assert.Equal(before, Edit.Parts);
        Assert.Equal("Type: <LINE>|Active|Type: <CURVE>|In Active|Type: <LINE>|In Active|", Texts(run));
    }
}
