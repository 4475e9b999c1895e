using System;
using System.IO;

/// <summary>dotnet run --project example -- SCENE [SCRIPT]: builds SCENE and runs the script (a file, else standard input).</summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 1 || args.Length > 2)
        {
            Console.Error.WriteLine("usage: Host SCENE [SCRIPT]   (scenes: " + string.Join(", ", Scenes.Names) + ")");
            return 2;
        }
        using TextReader script = args.Length == 2 ? File.OpenText(args[1]) : Console.In;
        return Script.Run(args[0], script) ? 0 : 1;
    }
}
