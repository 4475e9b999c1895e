using UnityEngine;
using WFShaderDemo;

/// <summary>Scene "demo": a sliding projector, and a curved line through four child points.</summary>
public static class DemoScene
{
    public static void Build()
    {
        Scenes.Camera();
        Scenes.Make("Projector").AddComponent<ProjectorMovement>().speed = 1;
        var curve = Scenes.Make("CurvedLine");
        curve.AddComponent<LineRenderer>();
        curve.AddComponent<CurvedLineRenderer>();
        Vector3[] points = { new Vector3(-3, 0, 0), new Vector3(-1, 2, 0), new Vector3(1, -2, 0), new Vector3(3, 0, 0) };
        foreach (var p in points)
            Scenes.Make("Point", p, curve.transform).AddComponent<CurvedLinePoint>();
    }
}
