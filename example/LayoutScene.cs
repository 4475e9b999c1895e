using UnityEngine;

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
        var cam = Scenes.Camera("Main Camera", 5, xa.transform);
        var move = cam.gameObject.AddComponent<CamMovement>();
        var routePose = Scenes.Make("RouteCamPos", cam.transform.position);
        var autoFF = Scenes.Make("AutoFF", null, typeof(RectTransform));
        var conFF = Scenes.Make("ConFF", null, typeof(RectTransform));
        var editor = Scenes.Make("AutoLayoutEditor");
        var (configEditor, configPose) = ConfigScene.Build(cam, move, editor, autoFF, conFF, routePose, ya, xa);
        conFF.SetActive(false);
        configEditor.SetActive(false);
        // TODO (issue 4): the route editor, its prefabs and UI.
    }
}
