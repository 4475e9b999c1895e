/// <summary>Scene "layout": not built yet.</summary>
public static class LayoutScene
{
    public static void Build() => throw new System.NotImplementedException("scene not built yet");
}
