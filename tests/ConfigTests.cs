/*
 * Drives the "layout" scene into the robot configuration editor and checks what it builds from an
 * XML file: each element becomes a named object carrying a ConfigAttribute, found again by name
 * through the static engine. Start writes the XML into the run's directory and answers the load
 * dialog. Look types a node's name and flies the camera to it, and MouseAt turns a world point
 * into the pixel a click needs. Reached then checks that the flight has ended and the panels
 * describe that node. Every helper reads the scene anew on each call, so after another Run or a
 * rename it sees the current objects.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Scene "layout": the robot configuration editor's jobs, reached through the route editor's SwapLayout.</summary>
public class ConfigTests
{
    /// <summary>
    /// Six elements, Robot down to Imu; the declaration and the comment give no nodes, as the Nodes
    /// check in the first test shows.
    /// </summary>
    const string Xml = "<?xml version=\"1.0\"?>\n<!-- robot -->\n<Robot>\n <Motors>\n  <LeftMotor port=\"1\" reversed=\"false\"/>\n" +
        "  <RightMotor port=\"2\" reversed=\"true\"/>\n </Motors>\n <Sensors>\n  <Imu bus=\"0\" rate=\"100\"/>\n </Sensors>\n</Robot>\n";

    /// <summary>
    /// Looked up on every use, so it always refers to the editor of the scene currently built.
    /// </summary>
    static ConfigBotEditor Editor => HostRun.Get<ConfigBotEditor>("ConfigBotEditor");
    /// <summary>
    /// Finds by object name, so a renamed node must be fetched under its new name, as with
    /// RightDrive, Drives and Bot below.
    /// </summary>
    static ConfigAttribute Node(string name) => HostRun.Get<ConfigAttribute>(name);
    static Transform Cam => Engine.Find("MainCamera").transform;
    /// <summary>
    /// Names in the order Engine.Objects holds them; the tests expect document order, each parent
    /// before its children.
    /// </summary>
    static string[] Nodes => Engine.Objects.Where(o => o.GetComponent<ConfigAttribute>() != null).Select(o => o.name).ToArray();
    /// <summary>
    /// Invariant culture keeps '.' as the decimal mark in the script whatever the machine's locale,
    /// e.g. 351.96 rather than 351,96.
    /// </summary>
    static string F(float v) => v.ToString(CultureInfo.InvariantCulture);

    /// <summary>Writes the XML, starts the scene, swaps to the config editor and answers its dialog with the absolute path.</summary>
    static string Start(HostRun run, string xml = Xml)
    {
        string path = System.IO.Path.Combine(run.Dir, "robot.xml");
        File.WriteAllText(path, xml);
        // The dialog answer is queued before the click that opens it, and the swap is given three
        // frames before the caller inspects nodes.
        return run.Run("layout", $"dialog {path}\nclick AutoLayoutEditor SwapLayout\nframe 3\n");
    }

    /// <summary>
    /// The 100 frames give the camera flight time to finish before Reached checks it.
    /// </summary>
    static string Look(string name) => $"type CName {name}\nclick ConfigBotEditor Look\nframe 100\n";

    /// <summary>The mouse over a world point, through the perspective camera (fieldOfView 60, 800 x 600).</summary>
    static string MouseAt(Vector3 p)
    {
        // The point in camera space: the offset from the camera turned back by the camera's
        // rotation, so l.z is the depth along the view.
        var l = Quaternion.Inverse(Cam.rotation) * (p - Cam.position);
        // Tangent of half the 60-degree vertical field of view, about 0.5774.
        float t = MathF.Tan(MathF.PI / 6);
        // Perspective projection onto the 800 x 600 screen with aspect 4/3: a point dead ahead
        // lands at (400, 300), and l = (0, 1, 10) gives y = 300 + 300 * 0.1 / 0.5774 ≈ 351.96.
        return $"mouse {F(400 + 400 * l.x / l.z / (t * 4 / 3))} {F(300 + 300 * l.y / l.z / t)}\n";
    }

    /// <summary>The camera has stopped Inc (5) short of the node on z, in line on x and y, and the panels are built.</summary>
    static void Reached(HostRun run, string name)
    {
        Vector3 n = Node(name).transform.position, c = Cam.position;
        Assert.InRange(c.x - n.x, -0.1f, 0.1f);
        Assert.InRange(c.y - n.y, -0.1f, 0.1f);
        // The camera sits 5 units beyond the node on z, within 0.1 either way.
        Assert.InRange(c.z - n.z - 5, -0.1f, 0.1f);
        // The content panel's name row shows the node's parent, so this also shows the panels were
        // built for this node.
        Assert.Contains("NodeName: Name:|" + Node(name).ParentNode + "|", run.More("print ContentPanel"));
    }

    [Fact]
    public void LoadAsksForTheFileThenRemembersIt()
    {
        using var run = new HostRun();
        // Relative names land in run.Dir, which HostRun made the working directory.
        File.WriteAllText("bad.xml", "not xml");
        File.WriteAllText("robot.xml", Xml);
        // Nothing runs while the dialog is open, and a file that fails to load is not remembered.
        string dialog = "click AutoLayoutEditor SwapLayout\nframe 3\ndialog {0}\nframe 3";
        // bad.xml must fail with an XmlException alone, without a later NullReferenceException.
        string failed = run.Run("layout", string.Format(dialog, "bad.xml"));
        Assert.DoesNotContain("NullReferenceException", failed);
        Assert.Contains("XmlException", failed);
        // A second scene build asks again, since the failed file was not kept, and loads
        // robot.xml.
        Assert.Contains("[dialog] load: Load XML File", run.Run("layout", string.Format(dialog, "robot.xml")));
        Assert.Equal(new[] { "Robot", "Motors", "LeftMotor", "RightMotor", "Sensors", "Imu" }, Nodes);
        // The root's text is its bare name, while other nodes show a header and one 'name = value'
        // line per attribute.
        Assert.Equal("Robot", Node("Robot").Name.text);
        Assert.Equal("//Node: LeftMotor\n//Attributes:\n\nport = 1\nreversed = false", Node("LeftMotor").Name.text);
        var around = Editor.ControllerO.transform.position;
        // Every node lies within two cube sizes of the controller object, and no two share a
        // position.
        Assert.All(Nodes, n => Assert.InRange(Vector3.Distance(Node(n).transform.position, around), 0, 2 * Editor.CubeSize));
        Assert.Equal(6, Nodes.Select(n => Node(n).transform.position).Distinct().Count());

        // A third build, with no dialog answer queued, must load the remembered file without
        // asking.
        string again = run.Run("layout", "click AutoLayoutEditor SwapLayout\nframe 3");
        Assert.DoesNotContain("[dialog]", again);
        Assert.Equal("//Node: Imu\n//Attributes:\n\nbus = 0\nrate = 100", Node("Imu").Name.text);
    }

    [Fact]
    public void ClickOnANodeFliesToItAndBuildsThePanels()
    {
        using var run = new HostRun();
        Start(run);
        // Pixel (5, 5) hits no node, so the click reports nothing and the camera stays at its
        // start, (0, 0, 55).
        Assert.Contains("I'm looking at nothing!", run.More("mouse 5 5\ndown Mouse0\nframe\nup Mouse0\nframe"));
        Assert.Equal(0, Vector3.Distance(new Vector3(0, 0, 55), Cam.position), 4);
        // Clicking where Imu projects starts the flight; 100 frames let it end.
        Assert.Contains("I'm looking at Imu", run.More(MouseAt(Node("Imu").transform.position) + "down Mouse0\nframe\nup Mouse0\nframe 100"));
        Reached(run, "Imu");
        // Each attribute row prints its name and value, followed by two empty fields for a new
        // name and value.
        Assert.Contains("Att: Attribute: bus\nVal: Value: 0\nNewAtt: []\nNewVal: []\nAtt: Attribute: rate\nVal: Value: 100", run.More("print ContentAttPanel"));
    }

    [Fact]
    public void NodeRowsFlyToANodeAndDeleteAChild()
    {
        using var run = new HostRun();
        Start(run);
        run.More(Look("Motors"));
        Reached(run, "Motors");
        // On Motors' panel row 0 is the parent, Robot, and rows 1 and 2 are LeftMotor and
        // RightMotor.
        run.More("click NodeButton(Clone)#2 RunAction\nframe 100");
        Reached(run, "RightMotor");
        Assert.Contains("Val: Value: 2", run.More("print ContentAttPanel"));
        // From RightMotor row 0 leads back to Motors, whose row 1, LeftMotor, is then removed
        // together with its object.
        run.More("click NodeButton(Clone)#0 RunAction\nframe 100\nclick NodeButton(Clone)#1 RemoveAtNode");
        Assert.Null(Engine.Find("LeftMotor"));
        Assert.Equal(new[] { "RightMotor" }, Node("Motors").Children.Select(c => c.NodeName));
        Assert.Equal("Status: Status:|Parent|\nNodeName: Name:|Robot|\nStatus: Status:|Child|\nNodeName: Name:|RightMotor|\n",
            run.More("print ContentPanel"));
        // Of two same-named children only the one deleted goes.
        run.More("frame\nclick ConfigBotEditor AddNode\nframe\nclick ConfigBotEditor AddNode\nframe\nclick NodeButton(Clone)#2 RemoveAtNode\nframe");
        // The rows were Robot, RightMotor and two New_Node; removing row 2 leaves exactly one
        // New_Node.
        Assert.Equal(new[] { "RightMotor", "New_Node" }, Node("Motors").Children.Select(c => c.NodeName));
    }

    [Fact]
    public void EditsRenameAddRemoveAndChangeAttributesAndAddANode()
    {
        using var run = new HostRun();
        Start(run);
        // Renames RightMotor, adds an attribute, removes the selected row 0 (port), then names the
        // new row, now row 1, gear; its value stays Empty.
        run.More(Look("RightMotor") + "type NewName RightDrive\nclick ConfigBotEditor UpdateName NewName\nframe 100\n" +
            "click ConfigBotEditor AddAttribute\nclick AttButton(Clone)#0 Selected\nclick ConfigBotEditor RemoveAttribute\n" +
            "type NewAtt#1 gear\nclick AttButton(Clone)#1 UpdateVals\nframe 100");
        var node = Node("RightDrive");
        // The rename keeps the same component in the same child slot.
        Assert.Same(node, Node("Motors").Children[1]);
        Assert.Equal("//Node: RightDrive\n//Attributes:\n\nreversed = true\ngear = Empty", node.Name.text);
        Assert.Contains("Att: Attribute: gear\nVal: Value: Empty", run.More("print ContentAttPanel"));
        run.More("type NewVal#0 false\nclick AttButton(Clone)#0 UpdateVals\nframe 100\nclick ConfigBotEditor AddNode");
        Assert.Equal("//Node: RightDrive\n//Attributes:\n\nreversed = false\ngear = Empty", node.Name.text);
        var added = Assert.Single(node.Children);
        // With no attributes the text ends after the header, without the blank line.
        Assert.Equal("//Node: New_Node\n//Attributes:\n", added.Name.text);
        Assert.Contains("NodeName: Name:|New_Node|", run.More("print ContentPanel"));

        // A sibling's name keeps the sibling; a parent's new name reaches its children's parent row; the root takes a name.
        var left = Node("LeftMotor");
        // RightDrive takes its sibling's name LeftMotor and Motors becomes Drives; then row 1
        // flies to a child, whose row 0 must lead back to Drives.
        run.More("type NewName LeftMotor\nclick ConfigBotEditor UpdateName NewName\nframe 100\n" + Look("Motors") + "type NewName Drives\n" +
            "click ConfigBotEditor UpdateName NewName\nframe 100\nclick NodeButton(Clone)#1 RunAction\nframe 100\nclick NodeButton(Clone)#0 RunAction\nframe 100");
        Assert.Equal(new[] { left, node }, Node("Drives").Children);
        Reached(run, "Drives");
        // Renaming the root, which has no parent row to update, must not throw.
        Assert.DoesNotContain("Exception", run.More(Look("Robot") + "type NewName Bot\nclick ConfigBotEditor UpdateName NewName\nframe 100"));
        Reached(run, "Bot");
    }

    [Fact]
    public void OrbitZoomLabelsAndPartsFollowTheCamera()
    {
        using var run = new HostRun();
        Start(run);
        // Middle-button drag of 20 px right and 10 px up: yaw becomes 340, i.e. -20, and pitch 10,
        // one degree per pixel.
        run.More("mouse 400 300\nframe\ndown Mouse2\nmouse 420 290\nframe\nup Mouse2\nframe");
        Assert.Equal(340, Editor.YA.transform.eulerAngles.y, 3);
        Assert.Equal(10, Editor.XA.transform.localEulerAngles.x, 3);
        var at = Cam.position;
        run.More("down Space\nscroll 1\nframe\nup Space\nscroll 1\nframe");
        // Distance and projection on forward are both 3, so the two scroll steps together moved
        // the camera 3 units straight along its view.
        Assert.Equal(3, Vector3.Distance(at, Cam.position), 3);
        Assert.Equal(3, Vector3.Dot(Cam.position - at, Cam.forward), 3);
        var imu = Node("Imu");
        // Each node's Rotate object faces along the line from the camera to the node.
        Assert.Equal(0, Vector3.Distance(imu.Rotate.transform.forward, (imu.transform.position - Cam.position).normalized), 3);
        // Each node shows exactly one of its three Comps objects: the first for Robot and Motors,
        // the second for LeftMotor, the third for Imu.
        foreach (var (name, shown) in new[] { ("Robot", 0), ("Motors", 0), ("LeftMotor", 1), ("Imu", 2) })
            Assert.Equal(new[] { 0, 1, 2 }.Select(i => i == shown), Node(name).Comps.Select(c => c.activeSelf));
    }

    [Fact]
    public void SwapBackGivesTheRouteEditorItsViewAndRoute()
    {
        using var run = new HostRun();
        AutoLayoutEditor edit = null;
        // A fingerprint of the route: each part's position, end point and points, plus the printed
        // parts list.
        string Route() => string.Join(" ", edit.Parts.Select(p => Script.Format(p.transform.position) + Script.Format(p.EndPoint) +
            Script.Format(p is PathCurve c ? c.Waypoints : ((PathCreator)p).path.GetAllPoints()))) + run.More("print PartsList");
        // The first frame asks for a field image; cancel answers it.
        run.Run("layout", "frame\ncancel\nframe 5");
        edit = HostRun.Get<AutoLayoutEditor>("AutoLayoutEditor");
        string before = Route(), path = System.IO.Path.Combine(run.Dir, "robot.xml");
        File.WriteAllText(path, Xml);
        run.More($"dialog {path}\nclick AutoLayoutEditor SwapLayout\nframe 3\n" + Look("Imu") + "click ConfigBotEditor SwapLayout\nframe 2");
        Assert.Equal(before, Route());
        // Back in the route view: an orthographic camera at (0, 0, -10) looking along +z, with the
        // config editor hidden.
        Assert.True(Cam.GetComponent<Camera>().orthographic);
        Assert.Equal(0, Vector3.Distance(new Vector3(0, 0, -10), Cam.position), 4);
        Assert.Equal(0, Vector3.Distance(Vector3.forward, Cam.forward), 4);
        Assert.False(Editor.gameObject.activeSelf);
        Assert.True(edit.gameObject.activeSelf);
    }

    [Fact]
    public void NestedElementsBecomeChildNodesAndTextBecomesANode()
    {
        using var run = new HostRun();
        Start(run, "<Bot v=\"9\"><Arm len=\"3\"><Claw grip=\"soft\" n=\"2\"><Finger/></Claw></Arm><Note>hi</Note></Bot>");
        // Text content gives a node named #text, listed after Note, the element that holds it.
        Assert.Equal(new[] { "Bot", "Arm", "Claw", "Finger", "Note", "#text" }, Nodes);
        // The root's attribute list is empty although the XML gives Bot v="9".
        Assert.Empty(Node("Bot").Attr);
        Assert.Equal(new[] { "Arm", "Note" }, Node("Bot").Children.Select(c => c.NodeName));
        Assert.Same(Node("Claw"), Assert.Single(Node("Arm").Children));
        // ParentNode holds the parent's name, ParentNodeAtts its component, and the object is
        // parented under the parent's transform.
        Assert.Equal(("Arm", "Claw"), (Node("Claw").ParentNode, Node("Finger").ParentNode));
        Assert.Same(Node("Claw").transform, Node("Finger").transform.parent);
        Assert.Same(Node("Arm"), Node("Claw").ParentNodeAtts);
        Assert.Equal("//Node: Claw\n//Attributes:\n\ngrip = soft\nn = 2", Node("Claw").Name.text);
        // The #text node's text is only the header.
        Assert.Equal("//Node: #text\n//Attributes:\n", Node("#text").Name.text);
    }

    [Fact]
    public void RemovingAnAttributeKeepsNamesAndValuesInStep()
    {
        using var run = new HostRun();
        Start(run, "<Bot><Arm a=\"1\" b=\"2\" c=\"3\"/></Bot>");
        // With no row selected RemoveAttribute removes nothing.
        run.More(Look("Arm") + "click ConfigBotEditor RemoveAttribute");
        Assert.Equal(new[] { "a", "b", "c" }, Node("Arm").Attr);
        run.More("click AttButton(Clone)#1 Selected\nclick ConfigBotEditor RemoveAttribute");
        Assert.Equal(new[] { "a", "c" }, Node("Arm").Attr);
        // Removing row 1 drops b and its value 2 together, leaving a/1 and c/3 paired.
        Assert.Equal(new[] { "1", "3" }, Node("Arm").Values);
        Assert.Equal("//Node: Arm\n//Attributes:\n\na = 1\nc = 3", Node("Arm").Name.text);
        Assert.Contains("Att: Attribute: c\nVal: Value: 3", run.More("print ContentAttPanel"));
    }
}
