// Stand-in for Unity's runtime services: Time, Input, Debug, Application, Screen, QualitySettings,
// PlayerPrefs (a real key/value file under persistentDataPath), Resources (TextAssets read from the
// Resources folder beside the output; art is a blank placeholder made once per path), SceneManager
// (no scene content is loaded: the host builds it on sceneLoaded) and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
        internal static void Reset() { time = deltaTime = unscaledTime = 0; timeScale = 1; frameCount = 0; }
    }

    public enum KeyCode { None = 0, Escape = 27, LeftShift = 304 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static Touch[] pendingTouches = new Touch[0];
        static Touch[] touches = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        internal static void BeginFrame()
        {
            keysDown.UnionWith(pendingKeys); pendingKeys.Clear();
            touches = pendingTouches; pendingTouches = new Touch[0];
        }
        internal static void EndFrame() { keysDown.Clear(); touches = new Touch[0]; }
        internal static void Clear() { pendingKeys.Clear(); EndFrame(); pendingTouches = new Touch[0]; mousePosition = Vector3.zero; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Raise(text, type == LogType.Exception ? ((Exception)message).StackTrace : "", type);
        }
    }

    public enum RuntimePlatform { WindowsEditor = 7, Android = 11, IPhonePlayer = 8 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>The app's data folder; the host sets it (tests use a fresh temp folder).</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "data");
        /// <summary>
        /// Always reports Android, unlike Unity, which reports the platform the player actually
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Logs the call and sets Host.QuitRequested instead of ending the process itself, as
        /// Unity's Quit does in a player.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); Host.QuitRequested = true; }
        internal static void Raise(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    /// <summary>A real key/value store, kept in a file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values()
        {
            if (values == null || loadedFrom != FilePath)
            {
                values = new Dictionary<string, string>();
                loadedFrom = FilePath;
                if (File.Exists(loadedFrom))
                    foreach (string line in File.ReadAllLines(loadedFrom, Encoding.UTF8))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
            }
            return values;
        }

        /// <summary>
        /// Each set rewrites the whole file at once, unlike Unity, which keeps changes in memory
        /// until PlayerPrefs.Save or a normal quit; this stub has no Save.
        /// </summary>
        static void Set(string key, string value)
        {
            Values()[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in values) lines.Add(kv.Key + "\t" + kv.Value);
            File.WriteAllLines(loadedFrom, lines, Encoding.UTF8);
        }

        public static bool HasKey(string key) { return Values().ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values().TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int r) ? r : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values().TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float r) ? r : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return Values().TryGetValue(key, out string v) ? v : defaultValue;
        }
        internal static void Unload() { values = null; }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
    }

    /// <summary>TextAssets come from files under the Resources folder beside the output; every other
    /// asset is a blank placeholder made once per path and handed out again on each load.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        // The game's one untyped load is of audio clips.
        public static Object Load(string path) { return Load(path, typeof(AudioClip)); }

        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            if (assets.TryGetValue(key, out Object found) && found) return found;
            Object asset;
            if (type == typeof(TextAsset))
            {
                string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
                string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*") : new string[0];
                if (files.Length == 0) return null;
                asset = new TextAsset { bytes = File.ReadAllBytes(files[0]) };
            }
            else if (type == typeof(GameObject)) asset = new GameObject(Path.GetFileName(path), true);
            else asset = (Object)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileName(path);
            assets[key] = asset;
            return asset;
        }

        internal static void Unload() { assets.Clear(); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; private set; }
        internal Scene(string name) { this.name = name; }
    }

    public static class SceneManager
    {
        internal static Scene active = new Scene("");
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        /// <summary>Loads at the end of the current frame (or at the start of the next one): the roots
        /// not kept by DontDestroyOnLoad are destroyed, then sceneLoaded is raised.</summary>
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }

        internal static void DoLoad()
        {
            string name = Engine.pendingScene;
            Engine.pendingScene = null;
            foreach (GameObject go in Engine.Live())
                if (go.transform.parentT == null && !go.keep && !go.isAsset && !go.isDestroyed) Engine.DestroyNow(go);
            active = new Scene(name);
            Debug.Log("Scene loaded: " + name);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
