// Stand-in for the rest of the Unity engine (UnityEngine) that the game calls: time, input,
// screen, application, logging, PlayerPrefs (kept in a file), Resources, the orthographic
// camera, renderers, audio, animator and the Android bridge class. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Time values come from the host instead of being measured. Input keeps keys only for one
    /// frame, KeysHeld included, so a held key must be set again every frame, unlike Unity. Screen
    /// is fixed at 720 by 1280, unlike Unity, which reports the real display. OpenURL and Debug.Log
    /// only print a line. Quit prints and sets Engine.QuitCalled rather than closing the
    /// application as Unity does.
    /// </summary>
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public enum KeyCode { Space, Escape, Mouse0 }
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    /// <summary>The host sets the input for the coming frame; it is cleared after that frame.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>(), KeysHeld = new HashSet<KeyCode>(), KeysUp = new HashSet<KeyCode>();
        public static Touch[] touches { get; set; } = new Touch[0];
        public static Vector3 mousePosition { get; set; }
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);
        public static bool GetKey(KeyCode key) => KeysDown.Contains(key) || KeysHeld.Contains(key);
        public static bool GetKeyUp(KeyCode key) => KeysUp.Contains(key);

        internal static void EndFrame()
        {
            KeysDown.Clear();
            KeysHeld.Clear();
            KeysUp.Clear();
            touches = new Touch[0];
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        public static void OpenURL(string url) => Engine.Print("open url: " + url);

        public static void Quit()
        {
            Engine.Print("quit");
            Engine.QuitCalled = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print("log: " + message);
    }

    /// <summary>Saved settings, written to a file at each change.</summary>
    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, string> values = new Dictionary<string, string>();

        internal static void Open(string path)
        {
            file = path;
            values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        static string Get(string key, char kind) => values.TryGetValue(key, out string v) && v[0] == kind ? v.Substring(1) : null;

        static void Set(string key, char kind, string value)
        {
            values[key] = kind + value;
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, 'f') is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value);
        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            values.Remove(key);
            Save();
        }

        public static void Save()
        {
            if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        /// <summary>A prefab the host registered under that path, else the text file Resources/path.txt of the output.</summary>
        public static Object Load(string path)
        {
            if (Engine.resources.TryGetValue(path, out Object asset)) return asset;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = path } : null;
        }
    }

    /// <summary>An orthographic camera looking along +z; the screen is Screen.width by Screen.height.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        /// <summary>
        /// Takes the first camera found, whatever its tag, where Unity takes the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => (Camera)Engine.Find(typeof(Camera)).FirstOrDefault();
        internal float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3(
            (p.x / Screen.width * 2 - 1) * HalfWidth, (p.y / Screen.height * 2 - 1) * orthographicSize, p.z);

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(p), new Vector3(0, 0, 1));
    }

    public static class GeometryUtility
    {
        /// <summary>Left, right, bottom, top, near and far, each facing inwards.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Vector3 c = camera.transform.position;
            float w = camera.HalfWidth, h = camera.orthographicSize;
            // Near and far sit fixed at 0.3 and 1000 along +z. These are the defaults of Unity's
            // clip planes, which Unity reads from the camera's own settings.
            return new[]
            {
                new Plane(Vector3.right, c - w * Vector3.right), new Plane(-1 * Vector3.right, c + w * Vector3.right),
                new Plane(new Vector3(0, 1, 0), c - new Vector3(0, h, 0)), new Plane(new Vector3(0, -1, 0), c + new Vector3(0, h, 0)),
                new Plane(new Vector3(0, 0, 1), c + new Vector3(0, 0, 0.3f)), new Plane(new Vector3(0, 0, -1), c + new Vector3(0, 0, 1000)),
            };
        }

        /// <summary>False when the box lies wholly behind any plane.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds) => planes.All(p =>
            Vector3.Dot(p.normal, bounds.center) + p.distance + Vector3.Dot(bounds.extents, new Vector3(Math.Abs(p.normal.x), Math.Abs(p.normal.y), Math.Abs(p.normal.z))) >= 0);
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public class Sprite : Object { }

    /// <summary>Bounds are one world unit per unit of scale, at the object's position.</summary>
    public class Renderer : Component
    {
        Material own;
        public Material material => own ??= new Material();
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class CanvasRenderer : Component
    {
        public Color color { get; private set; } = Color.white;
        public void SetColor(Color c) => color = c;
        public void SetAlpha(float alpha) => color = new Color(color.r, color.g, color.b, alpha);
    }

    public class ParticleSystem : Component { }

    public enum AudioDataLoadState { Unloaded, Loaded }

    public class AudioClip : Object
    {
        public float length { get; set; }
        /// <summary>
        /// Always Loaded, so a clip never has to be loaded first as it may in Unity.
        /// </summary>
        public AudioDataLoadState loadState { get; } = AudioDataLoadState.Loaded;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; }
        /// <summary>
        /// Stays true once Play is called until Pause, even after a clip that does not loop would
        /// have ended, unlike Unity, where such a clip stops by itself.
        /// </summary>
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played.</summary>
        public string state { get; private set; }
        public void Play(string stateName) => state = stateName;
    }

    /// <summary>
    /// Stands for the game's native Android side, which is not here: a call prints itself, and a
    /// call that returns a value answers from a table that only a test fills, else throws as a
    /// missing Java method does.
    /// </summary>
    public class AndroidJavaClass
    {
        public static readonly Dictionary<string, object> Answers = new Dictionary<string, object>();
        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public void CallStatic(string methodName, params object[] args) => Engine.Print("android: " + methodName + "(" + string.Join(", ", args) + ")");

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (Answers.TryGetValue(methodName, out object answer)) return (T)answer;
            throw new MissingMethodException(className, methodName);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is built at the start of the next frame.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
