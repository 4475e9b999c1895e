/// <summary>Scene "pid": not built yet.</summary>
public static class PidScene
{
    public static void Build() => throw new System.NotImplementedException("scene not built yet");
}
