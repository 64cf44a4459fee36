// A stand-in for Unity: time, input, saved preferences, the application, sound and the components that
// keep what is shown. They keep the values set on them; nothing is drawn and no sound is made.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale = 1;

        internal static void Advance(float dt)
        {
            realtimeSinceStartup += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public enum KeyCode { Escape, P, Q, S }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 720 by 1280 in this stub, while Unity reports the real
        /// window or display size.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }

    // What the host hands in holds for the next frame, and until the frame after it begins.
    public static class Input
    {
        private static readonly HashSet<object> pending = new HashSet<object>();
        private static HashSet<object> down = new HashSet<object>();

        public static Vector3 mousePosition { get; private set; }

        internal static void Press(Vector2 point, int button)
        {
            mousePosition = point;
            pending.Add(button);
        }

        internal static void Press(KeyCode key) => pending.Add(key);

        internal static void NextFrame()
        {
            down = new HashSet<object>(pending);
            pending.Clear();
        }

        /// <summary>
        /// GetMouseButton is true only in the single frame after a press and never while the button
        /// is held, unlike Unity, where it stays true for as long as the button is down and
        /// GetMouseButtonDown alone marks the first frame.
        /// </summary>
        public static bool GetMouseButton(int button) => down.Contains(button);
        public static bool GetMouseButtonDown(int button) => down.Contains(button);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    // Kept in PlayerPrefs.txt in the working folder.
    public static class PlayerPrefs
    {
        private const string path = "PlayerPrefs.txt";
        private static Dictionary<string, int> prefs;

        private static Dictionary<string, int> Prefs => prefs ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static int GetInt(string key) => Prefs.TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
            File.WriteAllLines(path, Prefs.Select(p => p.Key + "=" + p.Value));
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
            File.Delete(path);
        }
    }

    public enum SystemLanguage { English, Russian, Unknown }

    public static class Application
    {
        public static SystemLanguage systemLanguage => CultureInfo.CurrentCulture.TwoLetterISOLanguageName switch
        {
            "ru" => SystemLanguage.Russian,
            "en" => SystemLanguage.English,
            _ => SystemLanguage.Unknown
        };

        /// <summary>
        /// OpenURL only prints the address here, while Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);

        public static void Quit() => Engine.quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public class WWW
    {
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class ExecuteInEditMode : Attribute { }

    public class AudioClip : Object
    {
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1, volume = 1, spatialBlend;
        private bool playing;
        private float playedAt;

        public bool isPlaying => playing && clip != null && Time.realtimeSinceStartup - playedAt < clip.length;

        public void Play()
        {
            playing = true;
            playedAt = Time.realtimeSinceStartup;
        }

        public void Stop() => playing = false;
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor;

        /// <summary>
        /// Camera.main returns the first Camera found, whatever its tag, unlike Unity, which
        /// returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => (Camera)FindObjectsOfType(typeof(Camera)).FirstOrDefault();
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetFloat(string name, float value) => values[name] = value;
        public void SetColor(string name, Color value) => values[name] = value;

        internal Material Copy()
        {
            var copy = new Material { name = name, mainTextureOffset = mainTextureOffset };
            foreach (KeyValuePair<string, object> v in values) copy.values[v.Key] = v.Value;
            return copy;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        [NonSerialized] private bool ownMaterial;

        // This renderer's own copy of its material, made at the first use, as in Unity.
        public Material material
        {
            get
            {
                if (!ownMaterial) sharedMaterial = sharedMaterial?.Copy() ?? new Material();
                ownMaterial = true;
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class CanvasRenderer : Component
    {
        public float alpha = 1;
        public void SetAlpha(float value) => alpha = value;
    }
}
