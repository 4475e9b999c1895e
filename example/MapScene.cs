/// <summary>Scene "map": not built yet.</summary>
public static class MapScene
{
    public static void Build() => throw new System.NotImplementedException("scene not built yet");
}
