// The start: plays the engine's part. It puts the first run's saves in the save folder, registers
// the scenes, loads scene 0, then reads commands, one a line, from standard input:
//   load <index or name>          load a scene and run its first frame
//   <object> <message> [argument] send an active object a message, as NGUI's buttons and the
//                                 scene's triggers do; the argument is an object's name, a bool
//                                 or a number
//   press <key> / release <key>   a key goes down or up for one frame (R, Escape, Menu, Return)
//   wait <seconds>                run the frames of that many seconds
//   show [part of a name]         print the scene: each active object with its place and its
//                                 components' state
//   quit
// The save folder is the first argument, "saves" when none is given.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using EasyMobile;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main(string[] args)
    {
        Boot(args.Length > 0 ? args[0] : "saves");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            if (!Execute(line, Console.Out)) break;
        }
    }

    public static void Boot(string saveFolder)
    {
        Engine.Reset();
        Application.persistentDataPath = Path.GetFullPath(saveFolder);
        Directory.CreateDirectory(Application.persistentDataPath);
        // The first run's saves; a save that exists is never overwritten.
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "FirstRun")))
        {
            string save = Path.Combine(Application.persistentDataPath, Path.GetFileName(file));
            if (!File.Exists(save)) File.Copy(file, save);
        }
        Scenes.Register();
        Load(0);
    }

    // A scene takes clicks once its first frame has started its scripts.
    static void Load(object scene)
    {
        Engine.LoadScene(scene);
        Engine.Frame();
    }

    /// <summary>Runs one command; false once the game has quit.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        try
        {
            switch (words[0])
            {
                case "quit": return false;
                case "load": Load(int.TryParse(words[1], out int index) ? index : words[1]); break;
                case "press":
                case "release":
                    Input.SetKey(Enum.Parse<KeyCode>(words[1]), words[0] == "press");
                    Engine.Frame();
                    break;
                case "wait": Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                case "show": Show(output, words.Length > 1 ? words[1] : ""); break;
                default: Send(output, words); break;
            }
        }
        catch (TargetInvocationException e) { output.WriteLine(e.InnerException); }
        catch (Exception e) { output.WriteLine("error: " + e.Message); }
        if (Application.quitting) output.WriteLine("[quit]");
        return !Application.quitting;
    }

    static void Send(TextWriter output, string[] words)
    {
        GameObject go = GameObject.Find(words[0]);
        if (!go) { output.WriteLine("no active object " + words[0]); return; }
        foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
        {
            MethodInfo method = Engine.Message(script.GetType(), words.Length > 1 ? words[1] : "");
            if (method == null) continue;
            ParameterInfo[] parameters = method.GetParameters();
            method.Invoke(script, parameters.Length == 0 ? null : new[] { Argument(words.Length > 2 ? words[2] : null, parameters[0].ParameterType) });
            return;
        }
        output.WriteLine(words[0] + " takes no such message");
    }

    static object Argument(string text, Type type)
    {
        if (type == typeof(GameObject)) return GameObject.Find(text);
        if (typeof(Component).IsAssignableFrom(type)) return GameObject.Find(text).GetComponent(type);
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    static void Show(TextWriter output, string filter)
    {
        output.WriteLine($"scene {Engine.activeScene} {Engine.activeSceneName}; time scale {Time.timeScale}; music " +
            $"{(AudioListener.pause ? "paused" : "on")}, volume {AudioListener.volume}; quality {QualitySettings.GetQualityLevel()}; " +
            $"banner {(AdManager.bannerShowing ? "shown" : "hidden")}; interstitials shown {AdManager.interstitialsShown}" +
            (GUI.drawn.Count > 0 ? "; gui: " + string.Join(", ", GUI.drawn) : ""));
        foreach (GameObject go in Engine.roots) Show(output, go.transform, "", filter);
    }

    static void Show(TextWriter output, Transform t, string path, string filter)
    {
        if (!t.gameObject.activeSelf) return;
        path += t.name;
        List<string> parts = t.gameObject.GetComponents<Component>().Where(c => !(c is Transform)).Select(Describe).ToList();
        if (t.position.magnitude > 0.001f) parts.Insert(0, "at " + t.position);
        if (path.Contains(filter)) output.WriteLine(path + (parts.Count > 0 ? ": " + string.Join(" ", parts) : ""));
        foreach (Transform child in t) Show(output, child, path + "/", filter);
    }

    static readonly Dictionary<Type, object> fresh = new Dictionary<Type, object>();

    /// <summary>A component's type and those simple values of its public and protected members that
    /// differ from a new one's.</summary>
    static string Describe(Component c)
    {
        var values = new List<string>();
        if (!fresh.TryGetValue(c.GetType(), out object blank)) fresh[c.GetType()] = blank = Activator.CreateInstance(c.GetType());
        if (c is Behaviour b && !b.enabled) values.Add("disabled");
        for (Type type = c.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            foreach (MemberInfo member in type.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                string text = Text(Value(member, c), c is MonoBehaviour), before = null;
                try { before = Text(Value(member, blank), c is MonoBehaviour); } catch (TargetInvocationException) { }
                if (text != null && text != before) values.Add(member.Name + "=" + text);
            }
        return c.GetType().Name + "(" + string.Join(", ", values) + ")";
    }

    static object Value(MemberInfo member, object c) =>
        member is FieldInfo f && (f.IsPublic || f.IsFamily || f.IsAssembly) ? f.GetValue(c)
        : member is PropertyInfo p && p.GetMethod != null && p.GetMethod.IsPublic && p.GetIndexParameters().Length == 0 ? p.GetValue(c)
        : null;

    // Scripts' references are left out but for transforms; other components show their assets.
    static string Text(object value, bool script) => value switch
    {
        string s => "\"" + s + "\"",
        float f => f.ToString("0.###", CultureInfo.InvariantCulture),
        bool or int or Enum or Color => value.ToString(),
        Color[] colors => "[" + string.Join(" ", colors) + "]",
        Transform t when t => t.name,
        Material m when m && !script => m.name + " " + m.color,
        Object o when o && !script => o.name,
        _ => null,
    };
}
