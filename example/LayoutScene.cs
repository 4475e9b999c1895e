using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene "layout": the route editor (AutoLayoutEditor, active) and the robot configuration editor
/// (ConfigBotEditor, inactive) sharing one camera on the rig YA (yaw) -> XA (pitch) -> camera.
/// </summary>
public static class LayoutScene
{
    public static void Build()
    {
        var ya = Scenes.Make("YA", ConfigScene.Pivot);
        var xa = Scenes.Make("XA", ya.transform);
        var cam = Scenes.Camera("MainCamera", 5, xa.transform);
        var move = cam.gameObject.AddComponent<CamMovement>();
        var routePose = Scenes.Make("RouteCamPos", cam.transform.position);
        var autoFF = Scenes.Make("AutoFF", null, typeof(RectTransform));
        var conFF = Scenes.Make("ConFF", null, typeof(RectTransform));
        var editor = Scenes.Make("AutoLayoutEditor");
        var (configEditor, configPose) = ConfigScene.Build(cam, move, editor, autoFF, conFF, routePose, ya, xa);
        conFF.SetActive(false);
        configEditor.SetActive(false);

        var edit = editor.AddComponent<AutoLayoutEditor>();
        move.camera = cam;
        move.Cam = cam.gameObject;
        move.Bias = 10;
        move.Edit = edit;
        edit.Cam = cam;
        edit.Move = move;
        edit.Types.AddRange(new[] { 0, 1 });
        edit.LinePath = LinePart();
        edit.CurvePath = CurvePart();
        edit.WidthLine = 0.2f;
        edit.ConFF = conFF;
        edit.AutoFF = autoFF;
        edit.OtherCamPos = configPose;
        edit.OtherEditor = configEditor;

        // The menus: the parts list with the part's properties, the field image, the files and settings.
        var pathMenu = Scenes.Make("PathMenu", autoFF.transform, typeof(RectTransform));
        var fieldMenu = Scenes.Make("FieldMenu", autoFF.transform, typeof(RectTransform));
        var fileMenu = Scenes.Make("FileMenu", autoFF.transform, typeof(RectTransform));
        fieldMenu.SetActive(false);
        fileMenu.SetActive(false);
        edit.Menus = new[] { pathMenu, fieldMenu, fileMenu };

        edit.Button = PartRow();
        edit.ContentArea = Scenes.Make("PartsList", pathMenu.transform, typeof(RectTransform));
        edit.Spacing = -30;
        edit.TypePath = Scenes.Text("TypePath", pathMenu.transform);
        edit.LineHolder = Scenes.Make("LineProps", pathMenu.transform, typeof(RectTransform));
        edit.Distl = Scenes.Text("Distl", edit.LineHolder.transform);
        edit.Rotl = Scenes.Text("Rotl", edit.LineHolder.transform);
        edit.Actl = Scenes.Text("Actl", edit.LineHolder.transform);
        edit.Biasl = Scenes.Text("Biasl", edit.LineHolder.transform);
        edit.Xl = Scenes.Text("Xl", edit.LineHolder.transform);
        edit.Yl = Scenes.Text("Yl", edit.LineHolder.transform);
        edit.CurveHolder = Scenes.Make("CurveProps", pathMenu.transform, typeof(RectTransform));
        edit.LastActl = Scenes.Text("LastActl", edit.CurveHolder.transform);

        // The field picture lies behind the route, a hundredth of a unit a pixel.
        edit.FeildObject = Scenes.Make("Field", new Vector3(0, 0, 1), null, typeof(RectTransform));
        edit.Image = edit.FeildObject.AddComponent<RawImage>();
        edit.PosBase = new Vector3(0, 0, 1);
        edit.ScaleBase = new Vector3(0.01f, 0.01f, 1);
        edit.XPos = Scenes.Field("XPos", fieldMenu.transform);
        edit.YPos = Scenes.Field("YPos", fieldMenu.transform);
        edit.XScale = Scenes.Field("XScale", fieldMenu.transform);
        edit.YScale = Scenes.Field("YScale", fieldMenu.transform);
        edit.Rot = Scenes.Field("Rot", fieldMenu.transform);

        // Inputs that the Width and Spacing buttons pass to ChangeWidth and ChangeSpacing.
        Scenes.Field("Width", fileMenu.transform);
        Scenes.Field("Spacing", fileMenu.transform);
        edit.UserName = Scenes.Field("UserName", fileMenu.transform);
        edit.PassWord = Scenes.Field("PassWord", fileMenu.transform);
        edit.Address = Scenes.Field("Address", fileMenu.transform);
        edit.FolderPath = Scenes.Field("FolderPath", fileMenu.transform);
    }

    /// <summary>A line part: three waypoints (x, y, action, power) and the markers for actions 0 to 2.</summary>
    static GameObject LinePart()
    {
        var go = Scenes.Make("LinePart");
        var part = go.AddComponent<PathCurve>();
        part.Type = AutoPart.AutoType.Line;
        part.Waypoints = new[] { new Vector4(0, 0, 0, 1), new Vector4(2, 0, 0, 1), new Vector4(4, 2, 0, 1) };
        part.TrailColor = new Material();
        part.Iterations = 2;
        part.SphereSize = 0.1f;
        part.Marker = new[] { Scenes.Marker("Marker0", 5), Scenes.Marker("Marker1", 5), Scenes.Marker("Marker2", 5) };
        return Engine.MakePrefab(go);
    }

    /// <summary>A curve part: its placer draws the trail on the part's own line and marks anchors and controls.</summary>
    static GameObject CurvePart()
    {
        var go = Scenes.Make("CurvePart");
        var part = go.AddComponent<PathCreator>();
        var placer = go.AddComponent<PathPlacer>();
        part.Type = AutoPart.AutoType.Curve;
        part.Placer = placer;
        placer.spacing = 0.5f;
        placer.resolution = 1;
        placer.AnchorPoint = Engine.MakePrefab(Scenes.Make("Anchor"));
        placer.ControlPoint = Engine.MakePrefab(Scenes.Make("Control"));
        placer.ControlLine = Engine.MakePrefab(Scenes.Make("ControlLine"));
        placer.Line = go.AddComponent<LineRenderer>();
        placer.Line.material = new Material();
        placer.TrailColor = Color.green;
        return Engine.MakePrefab(go);
    }

    /// <summary>A row of the parts list: the part's type and state, with the row's buttons in ButtonScripts.</summary>
    static GameObject PartRow()
    {
        var go = Scenes.Make("PartRow", null, typeof(RectTransform));
        var row = go.AddComponent<ButtonScripts>();
        row.Type = Scenes.Text("RowType", go.transform);
        row.Active = Scenes.Text("RowActive", go.transform);
        return Engine.MakePrefab(go);
    }
}
