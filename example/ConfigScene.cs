using UnityEngine;

/// <summary>The robot configuration editor's part of scene "layout".</summary>
public static class ConfigScene
{
    /// <summary>Where the camera rig's pivot (YA) stands.</summary>
    public static readonly Vector3 Pivot = new Vector3(0, 0, 60);

    /// <summary>
    /// Builds ConfigBotEditor and its UI under conFF; returns the editor's object and the camera pose
    /// that AutoLayoutEditor.SwapLayout moves the camera to.
    /// </summary>
    public static (GameObject editor, GameObject cameraPose) Build(Camera cam, CamMovement move, GameObject routeEditor,
        GameObject autoFF, GameObject conFF, GameObject routePose, GameObject ya, GameObject xa)
    {
        // TODO (issue 5)
        return (Scenes.Make("ConfigBotEditor"), Scenes.Make("ConfigCamPos"));
    }
}
