using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Scene "paint": the route painter (PaintLine) with its line, the radius gizmo, the act indicator
/// prefab (ActInd with its text), the field image and its info label, and two menu panels holding
/// the field inputs (size, position) and the upload inputs (IP, user, password), hidden at the start.
/// </summary>
public static class PaintScene
{
    public static void Build()
    {
        var cam = Scenes.Camera("Camera");
        var line = Scenes.Make("Line").AddComponent<LineRenderer>();
        line.positionCount = 0;
        line.startWidth = line.endWidth = 0.05f;
        line.material = new Material();
        var gizmo = Scenes.Make("RadiusSelector");

        var ind = Scenes.Make("IndOBJ");
        var act = ind.AddComponent<ActInd>();
        act.Text = Scenes.Text("IndText", ind.transform);
        Engine.MakePrefab(ind);

        var field = Scenes.Make("Field", null, typeof(RectTransform)).AddComponent<RawImage>();
        var canvas = Scenes.Make("Canvas", null, typeof(RectTransform));
        var info = Scenes.Text("FieldInfo", canvas.transform);

        var fieldMenu = Scenes.Make("FieldMenu", canvas.transform, typeof(RectTransform));
        foreach (var name in new[] { "SizeX", "SizeY", "PosX", "PosY" })
            Scenes.Field(name, fieldMenu.transform);
        var uploadMenu = Scenes.Make("UploadMenu", canvas.transform, typeof(RectTransform));
        foreach (var name in new[] { "IP", "User", "Pass" })
            Scenes.Field(name, uploadMenu.transform);
        fieldMenu.SetActive(false);
        uploadMenu.SetActive(false);

        var paint = Scenes.Make("PaintLine").AddComponent<PaintLine>();
        paint.Line = line;
        paint.camera = cam;
        paint.mode = PaintLine.Mode.Draw;
        paint.SaveFiles = PaintLine.OutputType.CircleCal;
        paint.EraseRadius = 0.5f;
        paint.RadiusSelector = gizmo;
        paint.IndOBJ = ind;
        paint.Image = field;
        paint.FieldInfo = info;
    }
}
