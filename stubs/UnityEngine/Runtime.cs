// Stand-in for the Unity engine (not the engine): time, input fed by the host, screen, application,
// debug output and PlayerPrefs kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void BeginFrame()
        {
            if (frameCount > 0) time += deltaTime;
            frameCount++;
        }
        internal static void Reset() { time = 0f; frameCount = 0; timeScale = 1f; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Input as the host feeds it. A finger is a touch, and finger 0 is also seen as mouse button 0
    /// and the button "Fire1", as on a phone. Events fed between frames take effect at the next one.
    /// </summary>
    public static class Input
    {
        private static readonly List<Touch> s_Touches = new List<Touch>();
        private static readonly List<(int id, Vector2 pos, TouchPhase phase)> s_Fed = new List<(int, Vector2, TouchPhase)>();
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        private static readonly List<(KeyCode key, bool down)> s_FedKeys = new List<(KeyCode, bool)>();

        public static void FeedTouch(int fingerId, Vector2 screenPosition, TouchPhase phase) { s_Fed.Add((fingerId, screenPosition, phase)); }
        public static void FeedKey(KeyCode key, bool down) { s_FedKeys.Add((key, down)); }

        internal static void Reset() { s_Touches.Clear(); s_Fed.Clear(); s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_FedKeys.Clear(); mousePosition = Vector3.zero; }

        internal static void BeginFrame()
        {
            s_Touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < s_Touches.Count; i++) { Touch t = s_Touches[i]; t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; s_Touches[i] = t; }
            // One event a finger a frame, so a press and its release are seen on two frames.
            var later = new List<(int, Vector2, TouchPhase)>();
            foreach (var f in s_Fed)
            {
                int i = s_Touches.FindIndex(t => t.fingerId == f.id);
                if (i >= 0 && (s_Touches[i].phase != TouchPhase.Stationary || f.phase == TouchPhase.Began)) { later.Add(f); continue; }
                if (i < 0 && f.phase != TouchPhase.Began) continue;
                // tapCount is always 1 here, so quick repeated taps never count up as they can on
                // Unity devices that report them.
                if (i < 0) { s_Touches.Add(new Touch { fingerId = f.id, position = f.pos, phase = TouchPhase.Began, tapCount = 1 }); continue; }
                Touch t = s_Touches[i];
                t.deltaPosition = f.pos - t.position;
                t.position = f.pos;
                t.phase = f.phase;
                t.deltaTime = Engine.FrameTime;
                s_Touches[i] = t;
            }
            s_Fed.Clear();
            s_Fed.AddRange(later);
            s_Down.Clear();
            s_Up.Clear();
            var laterKeys = new List<(KeyCode, bool)>();
            foreach (var k in s_FedKeys)
            {
                if (s_Down.Contains(k.key) || s_Up.Contains(k.key)) { laterKeys.Add(k); continue; }
                if (k.down && s_Held.Add(k.key)) s_Down.Add(k.key);
                if (!k.down && s_Held.Remove(k.key)) s_Up.Add(k.key);
            }
            s_FedKeys.Clear();
            s_FedKeys.AddRange(laterKeys);
            Touch? first = Finger0();
            if (first.HasValue) mousePosition = first.Value.position;
        }

        private static Touch? Finger0()
        {
            foreach (Touch t in s_Touches) if (t.fingerId == 0) return t;
            return null;
        }

        public static Touch[] touches { get { return s_Touches.ToArray(); } }
        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && Finger0()?.phase == TouchPhase.Began; }
        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && (Finger0()?.phase == TouchPhase.Ended || Finger0()?.phase == TouchPhase.Canceled);
        }
        public static bool GetMouseButton(int button) { return button == 0 && Finger0().HasValue && !GetMouseButtonUp(0); }

        public static bool GetButtonDown(string name) { return name == "Fire1" && GetMouseButtonDown(0); }
        public static bool GetButtonUp(string name) { return name == "Fire1" && GetMouseButtonUp(0); }

        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
    }

    public enum KeyCode
    {
        None = 0, Escape = 27, Alpha0 = 48, Alpha1, Alpha2, A = 97, Keypad0 = 256
    }

    public static class Screen
    {
        public static int width { get; set; } = 640;
        public static int height { get; set; } = 1136;
        /// <summary>
        /// Only held; the device's sleep is not affected as it is in Unity.
        /// </summary>
        public static int sleepTimeout { get; set; }
    }


    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Only held; frame pacing is not affected as it is in Unity.
        /// </summary>
        public static int vSyncCount { get; set; }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public static class Application
    {
        /// <summary>Android, as on the phone the game was made for; a test may set another.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        /// <summary>
        /// Fixed at true and false here, where Unity reports whether it is playing and whether it
        /// runs in the Editor.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string dataPath { get; set; } = Path.Combine(Environment.CurrentDirectory, "Data");
        public static string persistentDataPath { get; set; } = Path.Combine(Environment.CurrentDirectory, "save");
        public static string streamingAssetsPath { get; set; } = Path.Combine(Environment.CurrentDirectory, "StreamingAssets");

        /// <summary>Reported to the host, which stops.</summary>
        public static void Quit() { Engine.Quit(); }
        /// <summary>Reported to the host.</summary>
        public static void OpenURL(string url) { Engine.OpenURL(url); }
        /// <summary>Switches at the start of the next frame to the scene the host registered with Levels.Register.</summary>
        public static void LoadLevel(string name) { Levels.Load(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return Levels.Load(name); }
    }


    /// <summary>Writes to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        /// <summary>
        /// The context is ignored, while Unity uses it to link the message to the object in the
        /// Editor console.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { Console.Error.WriteLine("exception: " + e); }
    }

    /// <summary>
    /// Kept in the file playerprefs.json under the folder that the environment variable
    /// PLAYERPREFS_DIR names (else ./save), or that the host sets as Folder.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> s_Values;
        private static string s_Folder;

        public static string Folder
        {
            get { return s_Folder ?? Environment.GetEnvironmentVariable("PLAYERPREFS_DIR") ?? Path.Combine(Environment.CurrentDirectory, "save"); }
            set { s_Folder = value; s_Values = null; }
        }

        private static string FilePath { get { return Path.Combine(Folder, "playerprefs.json"); } }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return s_Values;
            }
        }

        internal static void Reload() { s_Values = null; }

        private static void Set<T>(string key, T value) { Values[key] = JsonSerializer.SerializeToElement(value); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }
}
