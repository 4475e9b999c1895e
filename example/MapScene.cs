using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene "map": the test run of a route file. MapMenu (its menus, camera and StateRobot) loads the
/// file into a PathCurve route; FollowLine drives MovingRobot along it, whose BoxHiter hit box reports
/// the field walls it enters to DebugDisplay. The route's ParentEditor is an AutoLayoutEditor on an
/// inactive object, holding the route as its only part, as the inspector sets it.
/// </summary>
public static class MapScene
{
    /// <summary>The field's inner edges: walls stand just outside x -1..9 and y -2..6.</summary>
    public const float Left = -1, Right = 9, Bottom = -2, Top = 6;

    public static void Build()
    {
        var pivot = Scenes.Make("CamPivot");
        var cam = Scenes.Camera("MainCamera", 5, pivot.transform);
        var canvas = Scenes.Make("Canvas", null, typeof(RectTransform));

        var menu = Scenes.Make("MapMenu").AddComponent<MapMenu>();
        var route = Scenes.Make("Route").AddComponent<PathCurve>();
        var editor = Scenes.Make("AutoLayoutEditor");
        var follow = Scenes.Make("FollowLine").AddComponent<FollowLine>();
        var robot = Scenes.Make("MovingRobot");
        var hitBox = Scenes.Make("HitBox", robot.transform, typeof(BoxCollider));

        // The route, two points until a file is loaded; markers for actions 0 and 1.
        route.Waypoints = new[] { new Vector4(0, 0, 0, 1), new Vector4(3, 0, 0, 1) };
        route.Marker = new[] { Scenes.Marker("Marker", 6), Scenes.Marker("ActMarker", 6) };
        route.TrailColor = new Material();
        route.Iterations = 2;
        route.SphereSize = 0.1f;
        route.WidthTrail = 0.1f;
        route.camera = cam;
        route.Index = 0;
        route.ParentEditor = editor.AddComponent<AutoLayoutEditor>();
        route.ParentEditor.Parts.Add(route);
        editor.SetActive(false);

        // The robot: FollowLine drives it in steps of a quarter leg.
        robot.AddComponent<Rigidbody>();
        hitBox.GetComponent<BoxCollider>().isTrigger = true;
        var hitError = Engine.MakePrefab(Scenes.Make("HitError"));
        var hiter = hitBox.AddComponent<BoxHiter>();
        hiter.HitError = hitError;
        follow.Path = route;
        follow.Robot = Engine.MakePrefab(Scenes.Make("Robot"));
        follow.MovingRobot = robot;
        follow.increments = 4;
        follow.HitError = hitError;
        follow.Hit = hiter;

        // The field and its four walls.
        var field = Scenes.Make("Feild");
        Wall(field, new Vector3((Left + Right) / 2, Bottom - 0.5f), new Vector3(Right - Left + 2, 1, 1));
        Wall(field, new Vector3((Left + Right) / 2, Top + 0.5f), new Vector3(Right - Left + 2, 1, 1));
        Wall(field, new Vector3(Left - 0.5f, (Bottom + Top) / 2), new Vector3(1, Top - Bottom, 1));
        Wall(field, new Vector3(Right + 0.5f, (Bottom + Top) / 2), new Vector3(1, Top - Bottom, 1));

        // The menus: a cover while the file is chosen, then the game menu with the bot size inputs.
        var cover = Scenes.Make("MenuCover", canvas.transform, typeof(RectTransform));
        Scenes.Text("CoverText", cover.transform, "Select a route file");
        var game = Scenes.Make("GameMenu", canvas.transform, typeof(RectTransform));
        Scenes.Field("XSize", game.transform, "1");
        Scenes.Field("YSize", game.transform, "1");
        Scenes.Field("ZSize", game.transform, "1");
        game.SetActive(false);

        menu.Path = route;
        menu.Robot = follow;
        menu.MaxPower = 5;
        menu.MenuCover = new[] { cover };
        menu.GameMenu = new[] { game };
        menu.camera = cam;
        menu.Cam = cam.gameObject;
        menu.Bias = 10;
        menu.Cursor = Scenes.Make("Cursor");
        menu.Feild = field;
        menu.GridSpacing = 1;
        menu.Thres = 0.5f;
        menu.StateRobot = Scenes.Make("StateRobot", new Vector3(-3, -3, 0));

        Scenes.Make("DebugDisplay").AddComponent<DebugDisplay>().Display = Scenes.Text("DebugText", canvas.transform);
    }

    static void Wall(GameObject field, Vector3 position, Vector3 size) =>
        Scenes.Make("Wall", position, field.transform, typeof(BoxCollider)).transform.localScale = size;
}
