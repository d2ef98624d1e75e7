// Stand-in for the ES2 save library. A file is plain text, one value a line: "tag=value", with an
// empty tag for values written in order; arrays are comma-separated. Files live in
// Application.persistentDataPath; a path ending "?savelocation=resources" is read from the game's
// shipped Resources folder. Save() keeps the file's other tags and replaces those written;
// Save(false) writes the file anew.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class ES2
{
    const string Resources = "?savelocation=resources";

    public static T Load<T>(string path)
    {
        using (ES2Reader reader = ES2Reader.Create(path)) return reader.Read<T>();
    }

    public static void Save<T>(T value, string path)
    {
        using (ES2Writer writer = ES2Writer.Create(path))
        {
            writer.Write(value);
            writer.Save(false);
        }
    }

    internal static string File(string path) => path.EndsWith(Resources)
        ? Path.Combine(AppContext.BaseDirectory, "Resources", path.Substring(0, path.Length - Resources.Length))
        : Path.Combine(Application.persistentDataPath, path);

    internal static List<KeyValuePair<string, string>> Entries(string file) => System.IO.File.ReadAllLines(file)
        .Select(l => l.Split('=', 2)).Select(p => new KeyValuePair<string, string>(p[0], p[1]))
        .ToList();
}

public sealed class ES2Reader : IDisposable
{
    readonly List<KeyValuePair<string, string>> entries;
    int next;

    ES2Reader(string file) { entries = ES2.Entries(file); }

    public static ES2Reader Create(string path) => new ES2Reader(ES2.File(path));

    public T Read<T>() => Parse<T>(entries[next++].Value);
    public T Read<T>(string tag) => Parse<T>(Find(tag));
    public T[] ReadArray<T>() => Split<T>(entries[next++].Value);
    public T[] ReadArray<T>(string tag) => Split<T>(Find(tag));

    string Find(string tag) => entries.Last(e => e.Key == tag).Value;
    static T Parse<T>(string text) => (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
    static T[] Split<T>(string text) => text.Length == 0 ? new T[0] : text.Split(',').Select(Parse<T>).ToArray();

    public void Dispose() { }
}

public sealed class ES2Writer : IDisposable
{
    readonly string file;
    readonly List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();

    ES2Writer(string file) { this.file = file; }

    public static ES2Writer Create(string path) => new ES2Writer(ES2.File(path));

    public void Write<T>(T value) => Write(value, "");
    public void Write<T>(T value, string tag) => entries.Add(new KeyValuePair<string, string>(tag, Format(value)));
    public void Write<T>(T[] array) => Write(array, "");
    public void Write<T>(T[] array, string tag) => Write(string.Join(",", array.Select(v => Format(v))), tag);

    public void Save(bool keepOtherTags = true)
    {
        List<KeyValuePair<string, string>> all = keepOtherTags && System.IO.File.Exists(file)
            ? ES2.Entries(file) : new List<KeyValuePair<string, string>>();
        all.RemoveAll(e => e.Key != "" && entries.Any(n => n.Key == e.Key));
        all.AddRange(entries);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        System.IO.File.WriteAllLines(file, all.Select(e => e.Key + "=" + e.Value));
    }

    // A transform is kept as its world position and rotation.
    static string Format(object value) => value is Transform t
        ? FormattableString.Invariant($"{t.position.x},{t.position.y},{t.position.z},{t.rotation.x},{t.rotation.y},{t.rotation.z},{t.rotation.w}")
        : Convert.ToString(value, CultureInfo.InvariantCulture);

    public void Dispose() { }
}
