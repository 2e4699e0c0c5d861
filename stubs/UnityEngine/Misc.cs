// Stand-in for the Unity engine (not here; no registry serves it): Debug, Application, Time,
// PlayerPrefs, Screen, Input, attributes, Camera, audio, renderers, WWW, GUI, layers and the
// Android bridge (the native SDKs are not here: calls do nothing and return defaults).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's logging, application, time, preferences, screen, input, layers, camera,
    /// audio, renderers, WWW, GUI and Android classes. Many members here do less than Unity's or do
    /// nothing; where they differ it is noted at the member.
    /// </summary>
    public static class Debug
    {
        // Where log lines go; the start prints them.
        public static Action<string> Sink = Console.WriteLine;

        public static void Log(object message) { Sink(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Sink("Warning: " + message); }
        public static void LogError(object message) { Sink("Error: " + message); }
        public static void LogException(Exception ex) { EngineLoop.Report(ex); }
        /// <summary>
        /// Both draw methods do nothing here, while Unity draws the line or ray in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        // Set by Quit; the start ends its run when it sees it.
        public static bool QuitRequested;

        public static string persistentDataPath
        {
            get
            {
                string p = Path.Combine(Environment.CurrentDirectory, "persistent");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static string dataPath { get { return Environment.CurrentDirectory; } }
        /// <summary>
        /// Always gives "1.0" here, while Unity gives the version set for the project.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; }

        /// <summary>
        /// Here Quit only sets the flag and logs a line, while Unity closes the player.
        /// </summary>
        public static void Quit()
        {
            QuitRequested = true;
            Debug.Log("application: quit");
        }

        /// <summary>
        /// Only logs the URL here, while Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("application: open " + url); }
    }

    public static class Time
    {
        static float sTimeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        /// <summary>
        /// The setter ignores its value here, while Unity stores a new fixed step.
        /// </summary>
        public static float fixedDeltaTime { get { return EngineLoop.Step * sTimeScale; } set { } }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return sTimeScale; }
            set { sTimeScale = Math.Max(0f, value); }
        }

        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = step * sTimeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            sTimeScale = 1f;
            deltaTime = 0f;
            time = 0f;
            frameCount = 0;
        }
    }

    // Kept in a file in persistentDataPath, written at each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> sValues;
        static string sFile;

        static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
                if (sValues == null || sFile != file)
                {
                    sFile = file;
                    sValues = new Dictionary<string, object>();
                    if (File.Exists(file))
                    {
                        foreach (string line in File.ReadAllLines(file))
                        {
                            string[] p = line.Split('\t');
                            if (p.Length < 3)
                            {
                                continue;
                            }
                            string v = Encoding.UTF8.GetString(Convert.FromBase64String(p[2]));
                            sValues[Encoding.UTF8.GetString(Convert.FromBase64String(p[0]))] = p[1] == "i" ? (object)int.Parse(v) : v;
                        }
                    }
                }
                return sValues;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> p in Values)
            {
                string kind = p.Value is int ? "i" : "s";
                string v = Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                sb.Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(p.Key))).Append('\t').Append(kind).Append('\t')
                    .Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(v))).Append('\n');
            }
            File.WriteAllText(sFile, sb.ToString());
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static string GetString(string key) { return GetString(key, ""); }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;

        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }

        /// <summary>
        /// The fullscreen argument is ignored here, while Unity switches the display mode.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32
    }

    // The player's keys and pointer; the start presses them.
    public static class Input
    {
        static readonly HashSet<KeyCode> sDown = new HashSet<KeyCode>();
        static bool sMouseDown;
        static bool sMouse;
        public static Vector3 mousePosition { get; set; }

        public static void Press(KeyCode key) { sDown.Add(key); }

        // Called after each frame: a press lasts one frame.
        internal static void EndFrame()
        {
            sDown.Clear();
            sMouseDown = sMouse = false;
        }

        internal static void Reset() { EndFrame(); }

        public static bool GetKeyDown(KeyCode key) { return sDown.Contains(key); }
        /// <summary>
        /// Only button 0 can report pressed here, so buttons 1 and 2 always give false, while Unity
        /// tracks them as well.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && sMouseDown; }
        public static bool GetMouseButton(int button) { return button == 0 && sMouse; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    public sealed class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public struct LayerMask
    {
        static readonly List<string> sNames = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public int value;

        /// <summary>
        /// An unknown name is appended as a new layer and its index is returned, while Unity
        /// returns -1.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            int i = sNames.IndexOf(layerName);
            if (i < 0)
            {
                sNames.Add(layerName);
                i = sNames.Count - 1;
            }
            return i;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                mask |= 1 << NameToLayer(n);
            }
            return mask;
        }

        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    public class Camera : Behaviour
    {
        static readonly List<Camera> sCameras = new List<Camera>();

        public float orthographicSize = 5f;
        public bool orthographic = true;
        [SerializeField]
        Rect mRect = new Rect(0, 0, 1, 1);

        public Camera() { sCameras.Add(this); }

        public Rect rect { get { return mRect; } set { mRect = value; } }

        public static Camera main
        {
            get
            {
                sCameras.RemoveAll(c => c.mDestroyed);
                foreach (Camera c in sCameras)
                {
                    if (c.mGameObject != null && c.isActiveAndEnabled && c.gameObject.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

        /// <summary>
        /// Only the camera's position and orthographicSize are used, while Unity also applies
        /// rotation, the viewport rect and perspective projection.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(d.x / UnitsPerPixel + Screen.width / 2f, d.y / UnitsPerPixel + Screen.height / 2f, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * UnitsPerPixel, c.y + (position.y - Screen.height / 2f) * UnitsPerPixel, position.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        [NonSerialized]
        bool mPlaying;

        public bool isPlaying { get { return mPlaying; } }
        /// <summary>
        /// No sound is played here: Play only records a playing state, and Pause is the same as
        /// Stop, while Unity keeps the playback position on Pause.
        /// </summary>
        public void Play() { mPlaying = clip != null; }
        public void Stop() { mPlaying = false; }
        public void Pause() { mPlaying = false; }
        /// <summary>
        /// Both PlayOneShot overloads do nothing here, while Unity plays the clip once.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot) { }
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        internal override void Attach(GameObject go)
        {
            base.Attach(go);
            ((RectTransform)go.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        }

        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public Color endColor = Color.white;
        public void Clear() { }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
        }

        [NonSerialized]
        bool mPlaying;

        public bool isPlaying { get { return mPlaying; } }
        public int particleCount { get { return 0; } }
        public void Play() { mPlaying = true; }
        public void Stop() { mPlaying = false; }
        /// <summary>
        /// Always returns 0 and leaves the array unfilled here, while Unity copies the live
        /// particles.
        /// </summary>
        public int GetParticles(Particle[] particles) { return 0; }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    // Local files only: this machine has no network.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] mBytes = new byte[0];
        readonly string mError;

        /// <summary>
        /// Only local files are read here, while Unity fetches over the network; any other URL
        /// gives the error, and isDone is always true.
        /// </summary>
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(path))
            {
                mBytes = File.ReadAllBytes(path);
            }
            else
            {
                mError = "Cannot connect to destination host";
            }
        }

        public override bool keepWaiting { get { return false; } }
        public bool isDone { get { return true; } }
        public string error { get { return mError; } }
        public byte[] bytes { get { return mBytes; } }
        public string text { get { return Encoding.UTF8.GetString(mBytes); } }
        public void Dispose() { }
    }

    public static class GUI
    {
        /// <summary>
        /// Always false here, while Unity returns true on the frame the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) { return false; }
        public static string TextField(Rect position, string text, int maxLength) { return text; }
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        public void Call(string methodName, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public void CallStatic(string methodName, params object[] args) { }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return typeof(FieldType) == typeof(AndroidJavaObject) ? (FieldType)(object)new AndroidJavaObject(fieldName) : default(FieldType);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Rendering
{
}

namespace UnityEngine.Assertions
{
}

namespace UnityStandardAssets.CrossPlatformInput
{
}
