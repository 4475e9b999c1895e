using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in engine is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs a scene from a script as the host does, in a working directory of the test's own.</summary>
public sealed class HostRun : IDisposable
{
    readonly string previous = Directory.GetCurrentDirectory();
    public readonly string Dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "hostrun-" + Guid.NewGuid().ToString("N"));

    public HostRun()
    {
        Directory.CreateDirectory(Dir);
        Directory.SetCurrentDirectory(Dir);
        DebugDisplayManager.Messages.Clear();
        DebugDisplayManager.DisplayTime = 1;
    }

    /// <summary>Builds the scene, runs the script and returns what the run printed.</summary>
    public string Run(string scene, string script)
    {
        var previousOut = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Script.Run(scene, new StringReader(script));
        }
        finally
        {
            Console.SetOut(previousOut);
        }
        return output.ToString();
    }

    /// <summary>Runs more of the script on the scene already running.</summary>
    public string More(string script)
    {
        var previousOut = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (var line in script.Split('\n')) Script.Execute(line);
        }
        finally
        {
            Console.SetOut(previousOut);
        }
        return output.ToString();
    }

    public static T Get<T>(string spec) where T : Component => Engine.Find(spec).GetComponent<T>();

    public void Dispose()
    {
        Directory.SetCurrentDirectory(previous);
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
