// Stand-in for the Unity engine's audio, render, animation and settings classes, PlayerPrefs and the
// inspector attributes: only the members that the game's scripts call. Nothing is drawn or heard;
// each keeps the state that the scripts set, for the start's `show` to print.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class AudioListener
    {
        public static bool pause;
        public static float volume = 1f;
    }

    public class AudioClip : Object { }
    public class Texture2D : Object { }

    /// <summary>The immediate-mode GUI that OnGUI draws with: the frame's textures are recorded by name.</summary>
    public static class GUI
    {
        public static readonly List<string> drawn = new List<string>();

        public static void DrawTexture(Rect position, Texture2D image) => drawn.Add(image.name);
    }

    /// <summary>A place on the screen; nothing is drawn, so it is not kept.</summary>
    public struct Rect
    {
        public Rect(float x, float y, float width, float height) { }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class AudioSource : Behaviour
    {
        public int priority = 128;
        public float volume = 1f, spatialBlend = 1f;
        public AudioClip clip;
        public bool loop, ignoreListenerPause;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer { }
    public class Camera : Behaviour { }

    public class Animation : Behaviour
    {
        public string playing { get; private set; }

        public void Play(string animation) => playing = animation;

        public void Stop(string animation)
        {
            if (playing == animation) playing = null;
        }
    }

    /// <summary>Kept in PlayerPrefs.txt in the save folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string folder;

        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (folder != Application.persistentDataPath)
                {
                    folder = Application.persistentDataPath;
                    prefs = System.IO.File.Exists(File)
                        ? System.IO.File.ReadAllLines(File).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Prefs.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

        public static void SetFloat(string key, float value) => Prefs[key] = value.ToString(CultureInfo.InvariantCulture);
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = value.ToString();
        public static void Save() => System.IO.File.WriteAllLines(File, Prefs.Select(p => p.Key + "=" + p.Value));
    }

    public class HideInInspector : Attribute { }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}

namespace UnityEngine.UI
{
    // GarageMenu names this namespace and uses nothing from it; C# needs a type for it to exist.
    internal static class NamespaceMarker { }
}
