/*
 * Runs a scene from the command line. It looks the scene up by name, reads an optional duration
 * and input script, resets the engine, registers the five scenes by build index, plays them and
 * prints the screen. The exit code is 2 for a bad or missing scene name, and otherwise 0 or 1
 * depending on whether Engine.errors is empty. Script lines read "TIME COMMAND ARGS...". Do turns
 * each one into an engine input call, a PlayerPrefs write, or a button click made by reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using PicaVoxel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays the engine's part. Loads scene SCENE, runs SECONDS of frames while it feeds the
/// input script, and prints the log and, at the end, the screen.
/// Usage: Example SCENE [SECONDS] [INPUT-FILE]
/// </summary>
public static class Program
{
    /// <summary>
    /// The order matches the build indexes, so IndexOf gives the index directly; "tanks", for
    /// example, gives 3.
    /// </summary>
    public static readonly string[] SceneNames = { "menu", "editor", "arena", "tanks", "zombies" };

    public static void RegisterScenes()
    {
        Engine.RegisterScene(0, "MainMenu", MenuScenes.MainMenu);
        Engine.RegisterScene(1, "VoxelEditor", MenuScenes.Editor);
        Engine.RegisterScene(2, "GameScene", ArenaScene.Build);
        Engine.RegisterScene(3, "TankArena", TanksScene.Build);
        Engine.RegisterScene(4, "Zombies", ZombiesScene.Build);
    }

    public static int Main(string[] args)
    {
        // An unknown name and a missing argument both give -1 and fall through to the usage
        // message.
        int scene = args.Length > 0 ? Array.IndexOf(SceneNames, args[0]) : -1;
        if (scene < 0)
        {
            Console.Error.WriteLine("usage: Example SCENE [SECONDS] [INPUT-FILE]; SCENE is one of " + string.Join(", ", SceneNames));
            return 2;
        }
        // Seconds default to 30 and are parsed with the invariant culture, so "1.5" works but
        // "1,5" throws FormatException.
        float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 30f;
        // Splitting with a null separator and RemoveEmptyEntries splits on any whitespace; "0.5
        // key Space" becomes ["0.5", "key", "Space"]. Lines with fewer than two tokens, and lines
        // whose first token starts with "#", are dropped.
        List<string[]> script = args.Length > 2 ? File.ReadAllLines(args[2]).Select(l => l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)).Where(l => l.Length > 1 && !l[0].StartsWith("#")).ToList() : new List<string[]>();
        Engine.Reset();
        RegisterScenes();
        Play(scene, seconds, script);
        Console.WriteLine(Screen());
        return Engine.errors.Count == 0 ? 0 : 1;
    }

    /// Loads the scene and runs it, doing each input line at its time; prefs at time 0 come first.
    public static void Play(int scene, float seconds, List<string[]> script)
    {
        // Prefs lines at time 0 run before LoadScene, so a scene's Build already sees them;
        // TanksScene, for example, skips its default isSpecial when one is given.
        Func<string[], bool> beforeLoad = l => Time(l) == 0f && l[1] == "prefs";
        foreach (string[] line in script.Where(beforeLoad)) Do(line);
        // OrderBy is stable, so lines with the same time keep their file order.
        script = script.Where(l => !beforeLoad(l)).OrderBy(Time).ToList();
        Engine.LoadScene(scene);
        int next = 0;
        // The 1e-4 margins absorb float rounding in the clock. Every line due at or before the
        // current clock runs before each 0.02 second frame step.
        while (Engine.clock < seconds - 1e-4f)
        {
            while (next < script.Count && Time(script[next]) <= Engine.clock + 1e-4f) Do(script[next++]);
            Engine.Frame(0.02f);
        }
    }

    /// <summary>
    /// A first token that isn't a number makes this throw FormatException.
    /// </summary>
    static float Time(string[] line) { return float.Parse(line[0], CultureInfo.InvariantCulture); }

    /// <summary>
    /// Holds the last touched point, so "release" lifts at that same position.
    /// </summary>
    static Vector3 mouse;

    public static void Do(string[] line)
    {
        // The arguments are the tokens after the time and the command.
        string[] a = line.Skip(2).ToArray();
        switch (line[1])
        {
            // The key name must be a KeyCode member name; an unknown name throws.
            case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[0])); break;
            case "axis": Engine.SetAxis(a[0], float.Parse(a[1], CultureInfo.InvariantCulture)); break;
            case "touch": mouse = new Vector3(float.Parse(a[0], CultureInfo.InvariantCulture), float.Parse(a[1], CultureInfo.InvariantCulture), 0f); Engine.SetMouse(true, mouse); break;
            case "release": Engine.SetMouse(false, mouse); break;
            case "prefs": Prefs(a[0], a[1]); break;
            case "click": Click(a[0], a[1], a.Length > 2 ? a[2] : null); break;
            // An unknown command throws out of Play and ends the run without the screen print.
            default: throw new ArgumentException("unknown input: " + string.Join(" ", line));
        }
    }

    static void Prefs(string key, string value)
    {
        int i;
        float f;
        // The value is tried as an int, then a float, then stored as a string: "3" is stored as
        // int 3, "0.5" as float 0.5, and "Yes" as a string.
        if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) PlayerPrefs.SetInt(key, i);
        else if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) PlayerPrefs.SetFloat(key, f);
        else PlayerPrefs.SetString(key, value);
    }

    /// A UI button press: calls that public method of that component on the named scene object.
    public static void Click(string objectName, string call, string arg)
    {
        // call has the form "Component.Method". The component is matched by its short type name
        // and the method by name and by parameter count, 0 or 1 depending on whether arg is given.
        string[] parts = call.Split('.');
        GameObject g = GameObject.Find(objectName);
        Component c = g == null ? null : g.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == parts[0]);
        MethodInfo m = c == null ? null : c.GetType().GetMethods().FirstOrDefault(x => x.Name == parts[1] && x.GetParameters().Length == (arg == null ? 0 : 1));
        if (m == null)
        {
            // A missing object, component or method is logged as an error rather than thrown, and
            // the run goes on.
            Debug.LogError("No button " + objectName + " " + call);
            return;
        }
        object[] args = arg == null ? new object[0] : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
        // An exception inside the invoked method is unwrapped and logged, so the run continues.
        try { m.Invoke(c, args); }
        catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
    }

    /// <summary>
    /// Turns the text argument into the parameter's type. Vector3 is written "x,y,z", bool uses
    /// bool.Parse, and other types go through ChangeType with the invariant culture; "2" for an int
    /// parameter becomes 2.
    /// </summary>
    static object Convert(string arg, Type type)
    {
        // A button's reference may name an inactive object: it is looked up among the children too.
        if (type == typeof(GameObject)) return GameObject.Find(arg) ?? UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.Find(arg)).Where(t => t != null).Select(t => t.gameObject).FirstOrDefault();
        if (type == typeof(Vector3))
        {
            float[] v = arg.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }
        if (type == typeof(bool)) return bool.Parse(arg);
        if (type == typeof(string)) return arg;
        return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    /// The end-of-run screen: every active Text and Slider, and each Volume's active voxel count.
    public static string Screen()
    {
        List<string> lines = new List<string> { "--- screen ---" };
        // Enabled Text components are listed first, then enabled sliders, then every Volume, each
        // with its full hierarchy path.
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled)) lines.Add("text   " + Path(t.transform) + ": " + t.text);
        // Slider values are written with at most two decimals: 0.5 prints "0.5" and 1 prints "1".
        foreach (Slider s in UnityEngine.Object.FindObjectsOfType<Slider>().Where(s => s.enabled)) lines.Add("slider " + Path(s.transform) + ": " + s.value.ToString("0.##", CultureInfo.InvariantCulture));
        foreach (Volume v in UnityEngine.Object.FindObjectsOfType<Volume>()) lines.Add("volume " + Path(v.transform) + ": " + v.GetCurrentFrame().CountVoxels() + " voxels");
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>
    /// Path joins names from the root down, as in "Menu/GameplayCanvas/Coins".
    /// </summary>
    static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
}
