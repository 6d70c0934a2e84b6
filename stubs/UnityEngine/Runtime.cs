// Stand-in for Unity's runtime services: time, input, screen, log, PlayerPrefs, Application, Resources,
// audio, Animator, the Android bridge, the inspector attributes, SystemLanguage and UnityEvent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>Frames advance game time in fixed steps of 1/60 s; FixedUpdate runs 50 times a second.</summary>
    public static class Time
    {
        internal static int fixedCount;
        internal static bool inFixedStep;

        public static int frameCount { get; internal set; }
        public static float time { get { return frameCount / 60f; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : 1f / 60f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>One finger, which also moves and holds the mouse, as on a phone.</summary>
    public static class Input
    {
        static bool fingerDown, wasDown;
        static Vector2 finger, lastFinger;
        static Touch current;
        static int count;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return count; } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= count) throw new ArgumentException("Index out of bounds.");
            return current;
        }

        public static bool GetMouseButton(int button) { return button == 0 && count > 0 && current.phase != TouchPhase.Ended; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && count > 0 && current.phase == TouchPhase.Began; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && count > 0 && current.phase == TouchPhase.Ended; }

        internal static void Press(Vector2 position) { fingerDown = true; finger = position; }
        internal static void Release() { fingerDown = false; }

        internal static void Reset()
        {
            fingerDown = wasDown = false;
            count = 0;
            current = new Touch();
            mousePosition = Vector3.zero;
        }

        internal static void NextFrame()
        {
            if (fingerDown)
            {
                TouchPhase phase = !wasDown ? TouchPhase.Began : finger != lastFinger ? TouchPhase.Moved : TouchPhase.Stationary;
                current = new Touch { position = finger, phase = phase };
                count = 1;
                mousePosition = finger;
                lastFinger = finger;
            }
            else if (wasDown)
            {
                current.phase = TouchPhase.Ended;
                count = 1;
            }
            else count = 0;
            wasDown = fingerDown;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size of 1080 by 1920 that nothing updates, where Unity reports the real
        /// screen's size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.log(Convert.ToString(message, CultureInfo.InvariantCulture)); }
        public static void LogWarning(object message) { Engine.log("Warning: " + message); }
        public static void LogError(object message) { Engine.log("Error: " + message); }
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; }
    }

    /// <summary>Kept in PlayerPrefs.txt under persistentDataPath, written at each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Load()
        {
            values.Clear();
            Directory.CreateDirectory(Application.persistentDataPath);
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
            }
        }

        static void Set(string key, string value)
        {
            string old;
            if (values.TryGetValue(key, out old) && old == value) return;
            values[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in values) lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(FilePath, lines);
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return values.ContainsKey(key) && int.TryParse(values[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float v;
            return values.ContainsKey(key) && float.TryParse(values[key], NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Prefabs registered by the host, and text files from the Resources folder beside the build.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            Object prefab;
            if (Engine.prefabs.TryGetValue(path, out prefab)) return prefab;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (Directory.Exists(dir))
                foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Only the name is kept. The length, channel count, frequency and stream flag are
            // ignored, and the clip holds no samples, unlike Unity.
            return new AudioClip { name = name };
        }
    }

    /// <summary>Nothing is heard: what plays is recorded in Engine.played.</summary>
    public class AudioSource : Behaviour
    {
        public bool mute;
        public float spatialBlend;

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null && !mute) Engine.played.Add(oneShot.name);
        }

        /// <summary>One-shots are over at once here, so nothing is left playing to stop.</summary>
        public void Stop() { }
    }

    public class Animator : Behaviour { }

    public class AndroidJavaObject : IDisposable
    {
        /// <summary>
        /// There is no Java object behind it here, so there is nothing to release, whereas Unity
        /// frees the Java reference.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>The Android app around the game is not here: calls are logged and do nothing.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log("Android: " + className + "." + methodName + "()");
        }

        public T GetStatic<T>(string fieldName)
        {
            Debug.Log("Android: " + className + "." + fieldName);
            return default(T);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        /// <summary>
        /// The height is dropped: there is no inspector here to add the space.
        /// </summary>
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped, as there is no inspector here to show it.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    public enum SystemLanguage { English = 10, Russian = 30 }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}
