/*
 * Builds each scene by name and supplies the object factories the scene classes share. Build maps
 * each key in Names to one scene class and returns false for any other name, which Script.Run
 * reports. Make creates a GameObject with its components and an optional parent. Text, Field,
 * Marker and Camera each add one configured component on top of Make, and Marker hands its object
 * to Engine.MakePrefab.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>The scenes Unity would load, built in code, and the pieces they are made of.</summary>
public static class Scenes
{
    /// <summary>
    /// The keys Build accepts, also listed in the usage and unknown-scene messages.
    /// </summary>
    public static readonly string[] Names = { "demo", "layout", "paint", "map", "pid" };

    public static bool Build(string name)
    {
        switch (name)
        {
            case "demo": DemoScene.Build(); return true;
            case "layout": LayoutScene.Build(); return true;
            case "paint": PaintScene.Build(); return true;
            case "map": MapScene.Build(); return true;
            case "pid": PidScene.Build(); return true;
            default: return false;
        }
    }

    public static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        // SetParent with false keeps the new object's identity local transform, so a child starts
        // at its parent's origin.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static GameObject Make(string name, Vector3 position, Transform parent = null, params Type[] components)
    {
        var go = Make(name, parent, components);
        // The position is world space and is set after parenting, so the object ends at that world
        // point whatever its parent's pose. Camera under a pivot at (0, 0, 80) still stands at (0,
        // 0, -10).
        go.transform.position = position;
        return go;
    }

    public static TextMeshProUGUI Text(string name, Transform parent = null, string text = "")
    {
        var t = Make(name, parent, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    public static InputField Field(string name, Transform parent = null, string text = "")
    {
        var f = Make(name, parent, typeof(RectTransform)).AddComponent<InputField>();
        f.text = text;
        return f;
    }

    /// <summary>A waypoint marker prefab: its power sprites (levels 0 to levels - 1) on a container that turns to the camera.</summary>
    public static GameObject Marker(string name, int levels)
    {
        var go = Make(name);
        var status = go.AddComponent<PowerStatus>();
        status.Container = Make("Icon", go.transform);
        status.Display = Make("Display", status.Container.transform, typeof(RectTransform)).AddComponent<Image>();
        status.States = new Sprite[levels];
        // The sprites are named Power0 up to Power(levels - 1). With levels 0 the array is empty.
        for (int i = 0; i < levels; i++) status.States[i] = new Sprite { name = "Power" + i };
        return Engine.MakePrefab(go);
    }

    /// <summary>An orthographic camera of the given size at (0, 0, -10), looking along +z.</summary>
    public static Camera Camera(string name = "MainCamera", float size = 5, Transform parent = null)
    {
        var cam = Make(name, new Vector3(0, 0, -10), parent).AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = size;
        return cam;
    }
}
