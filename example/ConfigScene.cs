using UnityEngine;

/// <summary>
/// The robot configuration editor's part of scene "layout": ConfigBotEditor with its node prefab
/// (ConfigAttribute, a label that turns to the camera, a spinning model with one part shown per
/// parent, a collider for the mouse), the node and attribute panels with their row prefabs, the
/// inputs under ConFF, the controller the node cloud gathers around, and the camera pose.
/// </summary>
public static class ConfigScene
{
    /// <summary>Where the camera rig's pivot (YA) stands: on the +z side of the node cloud.</summary>
    public static readonly Vector3 Pivot = new Vector3(0, 0, 80);

    /// <summary>The centre of the node cloud: 50 from the pivot, more than 2 * CubeSize + Inc (15).</summary>
    public static readonly Vector3 Controller = new Vector3(0, 0, 30);

    /// <summary>
    /// The config camera sits this far from the pivot, toward the node cloud: far enough that the
    /// flight's yaw and pitch steps reach every node, near enough (under about 100) that they settle.
    /// </summary>
    public const float CameraDistance = 25;

    /// <summary>
    /// Builds ConfigBotEditor and its UI under conFF; returns the editor's object and the camera pose
    /// that AutoLayoutEditor.SwapLayout moves the camera to.
    /// </summary>
    public static (GameObject editor, GameObject cameraPose) Build(Camera cam, CamMovement move, GameObject routeEditor,
        GameObject autoFF, GameObject conFF, GameObject routePose, GameObject ya, GameObject xa)
    {
        // XA-local (0, 0, -d), turned 180 degrees about y: it looks toward world -z, at the nodes.
        var pose = Scenes.Make("ConfigCamPos", Pivot + new Vector3(0, 0, -CameraDistance));
        pose.transform.rotation = Quaternion.Euler(0, 180, 0);
        var controller = Scenes.Make("ControllerO", Controller);

        var cName = Scenes.Field("CName", conFF.transform);
        Scenes.Field("NewName", conFF.transform);
        var nodePanel = Scenes.Make("ContentPanel", conFF.transform, typeof(RectTransform));
        var attPanel = Scenes.Make("ContentAttPanel", conFF.transform, typeof(RectTransform));

        var go = Scenes.Make("ConfigBotEditor");
        var editor = go.AddComponent<ConfigBotEditor>();
        editor.Cam = cam;
        editor.Move = move;
        editor.Empty = NodePrefab();
        editor.ConFF = conFF;
        editor.AutoFF = autoFF;
        editor.OtherCamPos = routePose;
        editor.OtherEditor = routeEditor;
        editor.XA = xa;
        editor.YA = ya;
        editor.ControllerO = controller;
        editor.Sphere = true;
        editor.CubeSize = 5;
        editor.Inc = 5;
        editor.Smoothing = 5;
        editor.CName = cName;
        editor.NodeButton = NodeButtonPrefab();
        editor.ContentPanel = nodePanel;
        editor.spacing = -30;
        editor.ContentAttPanel = attPanel;
        editor.AttButton = AttButtonPrefab();
        editor.AttSpacing = -30;
        editor.SelectedAttribute = -1;
        return (go, pose);
    }

    /// <summary>
    /// A node: its label on Rotate, and on RotateOBJ one model per Cond entry (a frame for the
    /// robot's own parts, a motor under Motors, a sensor under Sensors), each with a caption.
    /// </summary>
    static GameObject NodePrefab()
    {
        var node = Scenes.Make("Node");
        var att = node.AddComponent<ConfigAttribute>();
        node.AddComponent<SphereCollider>().radius = 1;
        att.Rotate = Scenes.Make("Rotate", node.transform, typeof(RectTransform));
        att.Name = Scenes.Text("Name", att.Rotate.transform);
        att.RotateOBJ = Scenes.Make("RotateOBJ", node.transform);
        att.RotateOBJSpeed = 1;
        att.Cond = new[] { "Robot", "Motors", "Sensors" };
        att.Comps = new GameObject[att.Cond.Length];
        string[] models = { "frame", "motor", "sensor" };
        for (int i = 0; i < models.Length; i++)
        {
            att.Comps[i] = Scenes.Make("Model", att.RotateOBJ.transform);
            Scenes.Text("Caption", att.Comps[i].transform, "[" + models[i] + " model]");
        }
        return Engine.MakePrefab(node);
    }

    static GameObject NodeButtonPrefab()
    {
        var row = Scenes.Make("NodeButton", null, typeof(RectTransform));
        var access = row.AddComponent<ButtonNodtAccess>();
        access.Status = Scenes.Text("Status", row.transform);
        access.Name = Scenes.Text("NodeName", row.transform);
        access.DeleteButton = Scenes.Make("DeleteButton", row.transform, typeof(RectTransform));
        return Engine.MakePrefab(row);
    }

    static GameObject AttButtonPrefab()
    {
        var row = Scenes.Make("AttButton", null, typeof(RectTransform));
        var b = row.AddComponent<AttributeButton>();
        b.Att = Scenes.Text("Att", row.transform);
        b.Val = Scenes.Text("Val", row.transform);
        b.NewAtt = Scenes.Field("NewAtt", row.transform);
        b.NewVal = Scenes.Field("NewVal", row.transform);
        return Engine.MakePrefab(row);
    }
}
