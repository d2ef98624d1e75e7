using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the start does, on a save folder of the test's own.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string saves = Path.Combine(Path.GetTempPath(), "truck-tests", Guid.NewGuid().ToString("N"));

    protected GameTest() { Program.Boot(saves); }

    public void Dispose() => Directory.Delete(saves, true);

    /// <summary>Runs the start's commands; none may answer with an error.</summary>
    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            var output = new StringWriter();
            Program.Execute(command, output);
            Assert.Equal("", output.ToString());
        }
    }

    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static string Text(string name) => Get<UILabel>(name).text;

    protected static T Saved<T>(string file, string tag)
    {
        using (ES2Reader reader = ES2Reader.Create(file)) return reader.Read<T>(tag);
    }

    /// <summary>Sets a saved value and starts the game again on the same saves.</summary>
    protected void Restart(string file = null, string tag = null, object value = null)
    {
        if (file != null)
            using (ES2Writer writer = ES2Writer.Create(file))
            {
                writer.Write(value, tag);
                writer.Save();
            }
        Program.Boot(saves);
    }
}
