/// <summary>Scene "paint": not built yet.</summary>
public static class PaintScene
{
    public static void Build() => throw new System.NotImplementedException("scene not built yet");
}
