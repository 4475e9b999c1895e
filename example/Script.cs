/*
 * Runs a text script of input and inspection commands against one built scene. Run resets Engine,
 * builds and starts the scene, then passes each line to Execute until the input ends or a quit is
 * requested. Execute strips comments, splits the line into words and dispatches on the first.
 * ScriptError and too-few-words errors become printed "script:" lines, so the script goes on.
 * Objects are found through Engine.Find, and methods and members are found by reflection over
 * Engine.Components. Click and Set flush pending destroys after they act.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The host's script: one command a line, '#' starts a comment (see README.md).</summary>
public static class Script
{
    /// <summary>
    /// All script output goes to the engine's writer.
    /// </summary>
    static TextWriter Out => Engine.Out;

    /// <summary>Builds the scene, loads it and runs the script to its end or to Application.Quit.</summary>
    public static bool Run(string scene, TextReader script)
    {
        // The engine is reset and a scene begun before any object is made. StartScene runs only
        // once the build has succeeded.
        Engine.Reset();
        Engine.BeginScene();
        if (!Scenes.Build(scene))
        {
            Out.WriteLine("unknown scene: " + scene + " (scenes: " + string.Join(", ", Scenes.Names) + ")");
            return false;
        }
        Engine.StartScene();
        string line;
        // Quit is checked before each read, so no line after a quit is read.
        while (!Engine.QuitRequested && (line = script.ReadLine()) != null)
            Execute(line);
        if (Engine.QuitRequested) Out.WriteLine("[quit]");
        // Failed commands still give true. Only an unknown scene gives false.
        return true;
    }

    public static void Execute(string line)
    {
        int hash = line.IndexOf('#');
        // A '#' inside a word is NAME#K, not a comment.
        while (hash > 0 && !char.IsWhiteSpace(line[hash - 1])) hash = line.IndexOf('#', hash + 1);
        // A type command keeps its whole line, so the typed text may hold '#'.
        string text = (hash >= 0 && !line.TrimStart().StartsWith("type ") ? line.Substring(0, hash) : line).Trim();
        if (text.Length == 0) return;
        // A null separator splits on any whitespace, and empty entries are dropped.
        string[] w = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w[0])
            {
                case "mouse": Engine.MoveMouse(Number(w[1]), Number(w[2])); break;
                case "down": Engine.Press(Key(w[1])); break;
                case "up": Engine.Release(Key(w[1])); break;
                case "scroll": Engine.Scroll(Number(w[1])); break;
                case "frame":
                    // The count defaults to 1 and stops early once quit is requested.
                    int n = w.Length > 1 ? int.Parse(w[1], CultureInfo.InvariantCulture) : 1;
                    for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Frame();
                    break;
                case "type":
                    string rest = RestAfter(text, 2);
                    Component<InputField>(w[1]).text = rest;
                    break;
                case "click": Click(w[1], w[2], w.Length > 3 ? w[3] : null); break;
                // The value is the rest of the line, so a Vector3 can be given as three words.
                case "set": Set(w[1], w[2], RestAfter(text, 3)); break;
                case "print": Print(w[1], w.Length > 2 ? w[2] : null); break;
                case "dialog": Engine.AnswerDialog(RestAfter(text, 1)); break;
                case "cancel": Engine.CancelDialog(); break;
                case "select": Engine.Selected = Object(w[1]); break;
                case "show": Show(); break;
                default: Out.WriteLine("unknown command: " + w[0]); break;
            }
        }
        catch (ScriptError e)
        {
            Out.WriteLine("script: " + e.Message);
        }
        catch (IndexOutOfRangeException)
        {
            Out.WriteLine("script: too few words in '" + text + "'");
        }
    }

    sealed class ScriptError : Exception
    {
        public ScriptError(string message) : base(message) { }
    }

    /// <summary>The line's text after its first n words, spacing kept.</summary>
    static string RestAfter(string text, int n)
    {
        int at = 0;
        for (int i = 0; i < n; i++)
        {
            while (at < text.Length && char.IsWhiteSpace(text[at])) at++;
            while (at < text.Length && !char.IsWhiteSpace(text[at])) at++;
        }
        // Each pass skips whitespace and then one word, so at ends on the separator after word n,
        // and one separator character is dropped. For "set Cube Pos 1 2 3" with n 3, at is 12 and
        // the result is "1 2 3". A line that ends at word n gives "".
        return at < text.Length ? text.Substring(at + 1) : "";
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same in any locale.
    /// </summary>
    static float Number(string s) =>
        float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : throw new ScriptError("not a number: " + s);

    static Vector3 Vector(string s)
    {
        float[] n = s.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(Number).ToArray();
        return n.Length == 3 ? new Vector3(n[0], n[1], n[2]) : throw new ScriptError("not three numbers: " + s);
    }

    /// <summary>
    /// Key names match case-insensitively.
    /// </summary>
    static KeyCode Key(string s) =>
        Enum.TryParse(s, true, out KeyCode k) ? k : throw new ScriptError("no such key: " + s);

    static GameObject Object(string spec) => Engine.Find(spec) ?? throw new ScriptError("no object " + spec);

    static T Component<T>(string spec) where T : Component =>
        Object(spec).GetComponent<T>() ?? throw new ScriptError(spec + " has no " + typeof(T).Name);

    static void Click(string spec, string method, string arg)
    {
        var go = Object(spec);
        int count = arg == null ? 0 : 1;
        foreach (var c in Engine.Components(go))
        {
            var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == count);
            if (m == null) continue;
            // A zero-argument call gets an empty array. Otherwise the word is converted to the
            // method's one parameter type.
            object[] args = count == 0 ? new object[0] : new[] { Argument(arg, m.GetParameters()[0].ParameterType) };
            try
            {
                // An exception thrown inside the method arrives wrapped in
                // TargetInvocationException. It is reported to the engine instead of ending the
                // script.
                m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Engine.ReportException(e);
            }
            Engine.FlushDestroys();
            // Only the first component with a matching method is called.
            return;
        }
        throw new ScriptError(spec + " has no public " + method + " taking " + count + " argument(s)");
    }

    static object Argument(string arg, Type type)
    {
        if (type == typeof(string)) return arg;
        // Primitive parameters go through Number and then Convert. For an int parameter, "2.7"
        // rounds to 3.
        if (type.IsPrimitive) return Convert.ChangeType(Number(arg), type, CultureInfo.InvariantCulture);
        // Any other type reads the word as an object spec. That object is passed itself, or its
        // InputField, or its first component of the parameter's type.
        var go = Object(arg);
        if (type == typeof(GameObject)) return go;
        if (type == typeof(InputField)) return go.GetComponent<InputField>() ?? throw new ScriptError(arg + " has no InputField");
        return Engine.Components(go).FirstOrDefault(type.IsInstanceOfType) ?? throw new ScriptError(arg + " has no " + type.Name);
    }

    static (Component, MemberInfo) Member(GameObject go, string name)
    {
        foreach (var c in Engine.Components(go))
        {
            // A public or non-public field is tried first, then a public property. The first
            // component that has either wins.
            var member = (MemberInfo)c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?? c.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (member != null) return (c, member);
        }
        throw new ScriptError(go.name + " has no field " + name);
    }

    static void Set(string spec, string field, string value)
    {
        var (c, member) = Member(Object(spec), field);
        var type = member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
        // Strings are taken as given, and bools go through bool.Parse. Enums match names
        // case-insensitively, Vector3 needs three numbers, and anything else is a number converted
        // to the member's type.
        object v = type == typeof(string) ? value
            : type == typeof(bool) ? bool.Parse(value)
            : type.IsEnum ? Enum.Parse(type, value, true)
            : type == typeof(Vector3) ? Vector(value)
            : Convert.ChangeType(Number(value), type, CultureInfo.InvariantCulture);
        if (member is FieldInfo fi) fi.SetValue(c, v);
        else ((PropertyInfo)member).SetValue(c, v);
        Engine.FlushDestroys();
    }

    static void Print(string spec, string field)
    {
        var go = Object(spec);
        // With no member named, the object and its descendants print each text they hold.
        if (field == null)
        {
            foreach (var g in Tree(go))
                foreach (var t in Texts(g))
                    Out.WriteLine(g.name + ": " + t);
            return;
        }
        var (c, member) = Member(go, field);
        object v = member is FieldInfo f ? f.GetValue(c) : ((PropertyInfo)member).GetValue(c);
        Out.WriteLine(spec + "." + field + " = " + Format(v));
    }

    public static string Format(object v)
    {
        switch (v)
        {
            case null: return "null";
            case string s: return s.Replace("\n", "\\n");
            // Floats keep at most four decimals without trailing zeros: 2.5 prints "2.5", 1/3
            // prints "0.3333", 3 prints "3".
            case float f: return f.ToString("0.####", CultureInfo.InvariantCulture);
            case double d: return d.ToString("0.####", CultureInfo.InvariantCulture);
            case Vector3 v3: return "(" + Format(v3.x) + ", " + Format(v3.y) + ", " + Format(v3.z) + ")";
            case Vector2 v2: return "(" + Format(v2.x) + ", " + Format(v2.y) + ")";
            case Vector4 v4: return "(" + Format(v4.x) + ", " + Format(v4.y) + ", " + Format(v4.z) + ", " + Format(v4.w) + ")";
            // This case precedes IEnumerable, and string precedes both. The == here is Unity's, so
            // a destroyed object prints "null".
            case UnityEngine.Object o: return o == null ? "null" : o.name;
            case IEnumerable e: return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
            default: return Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Pre-order: the object, then each child's subtree in child order.
    /// </summary>
    static System.Collections.Generic.IEnumerable<GameObject> Tree(GameObject go)
    {
        yield return go;
        for (int i = 0; i < go.transform.childCount; i++)
            foreach (var g in Tree(go.transform.GetChild(i).gameObject))
                yield return g;
    }

    static System.Collections.Generic.IEnumerable<string> Texts(GameObject g)
    {
        var tmp = g.GetComponent<TextMeshProUGUI>();
        if (tmp != null) yield return Format(tmp.text);
        var field = g.GetComponent<InputField>();
        // Input field text is bracketed, so it can be told apart from plain labels.
        if (field != null) yield return "[" + Format(field.text) + "]";
    }

    /// <summary>The screen as text: each active text and input field, and each active line with its points.</summary>
    static void Show()
    {
        // Only active objects are shown, in Engine.Objects order.
        foreach (var g in Engine.Objects.Where(o => o.activeInHierarchy).ToList())
        {
            foreach (var t in Texts(g)) Out.WriteLine(g.name + ": " + t);
            var line = g.GetComponent<LineRenderer>();
            if (line == null) continue;
            var points = new Vector3[line.positionCount];
            line.GetPositions(points);
            Out.WriteLine(g.name + " line " + points.Length + ": " + string.Join(" ", points.Select(p => Format(p))));
        }
    }
}
