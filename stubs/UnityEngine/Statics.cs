// Stand-in for the game engine's static services: Time, Screen, Input, Debug, Application,
// PlayerPrefs (a file under persistentDataPath), LayerMask, Gizmos and Resources (Resources/ beside
// the build: .wav clips and .json assets).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    // The host steps the time; every clock advances by the simulated delta, so runs repeat exactly.
    public static class Time
    {
        internal static double timeAsDouble, unscaledTimeAsDouble, levelLoadedAt;

        public static float time => (float)timeAsDouble;
        public static float unscaledTime => (float)unscaledTimeAsDouble;
        public static float timeSinceLevelLoad => (float)(timeAsDouble - levelLoadedAt);
        public static float realtimeSinceStartup => (float)unscaledTimeAsDouble;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;

        internal static void Reset()
        {
            timeAsDouble = unscaledTimeAsDouble = levelLoadedAt = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1;
        }

        /// <summary>
        /// Unity caps deltaTime at Time.maximumDeltaTime after a long frame, but here the host's
        /// step is applied whole, however large it is.
        /// </summary>
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            timeAsDouble += deltaTime;
            unscaledTimeAsDouble += dt;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here and starting at 1920 by 1080, whereas in Unity Screen.width and
        /// Screen.height are read-only and come from the actual display or window.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get; set; } = 160;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum KeyCode { None, Space, E, R, S, W, Escape }

    // The host holds keys down, presses them for the next frame, moves the mouse and holds its button.
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> pressed = new Dictionary<KeyCode, int>();

        public static Vector3 mousePosition { get; set; }

        /// <summary>The left button is held; OnMouseDown/Up reach the collider under the mouse.</summary>
        public static bool mouseButtonHeld { get; set; }

        public static bool GetKey(KeyCode key) => held.Contains(key) || GetKeyDown(key);

        public static bool GetKeyDown(KeyCode key) => pressed.TryGetValue(key, out int frame) && frame == Engine.frameCount;

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                held.Add(key);
            else
                held.Remove(key);
        }

        /// <summary>The key goes down in the next frame.</summary>
        public static void Press(KeyCode key) => pressed[key] = Engine.frameCount + 1;

        internal static void Reset()
        {
            held.Clear();
            pressed.Clear();
            mousePosition = Vector3.zero;
            mouseButtonHeld = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Print("", message);

        public static void LogWarning(object message) => Print("Warning: ", message);

        /// <summary>
        /// The context argument is dropped here, whereas Unity uses it to link the console entry to
        /// that object in the editor.
        /// </summary>
        public static void LogWarning(object message, Object context) => Print("Warning: ", message);

        public static void LogError(object message)
        {
            Engine.Errors.Add(message + "");
            Print("Error: ", message);
        }

        public static void LogException(Exception exception) => LogError(exception);

        static void Print(string kind, object message)
        {
            Engine.Log.Add(kind + message);
            Console.WriteLine(kind + message);
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    // The host sets the data folder and the reachability; OpenURL and Quit are recorded and printed.
    public static class Application
    {
        public static string persistentDataPath { get; private set; }
        public static NetworkReachability internetReachability { get; set; }
        public static string bundleIdentifier { get; set; }
        /// <summary>
        /// Settable here, and Reset puts back LinuxPlayer, whereas Unity's Application.platform is
        /// read-only and reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get; set; }
        public static readonly List<string> OpenedURLs = new List<string>();
        public static bool QuitCalled { get; private set; }

        internal static void Reset(string dataPath)
        {
            persistentDataPath = dataPath;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            bundleIdentifier = "com.detective.game";
            platform = RuntimePlatform.LinuxPlayer;
            OpenedURLs.Clear();
            QuitCalled = false;
        }

        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            Debug.Log("Application.OpenURL " + url);
        }

        public static void Quit()
        {
            QuitCalled = true;
            Debug.Log("Application.Quit");
        }
    }

    // Kept in PlayerPrefs.json under persistentDataPath; each change is written through.
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;

        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, JsonElement> Values => values ??= System.IO.File.Exists(File)
            ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File))
            : new Dictionary<string, JsonElement>();

        internal static void Reset() => values = null;

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out JsonElement v) ? v.GetInt32() : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out JsonElement v) ? v.GetString() : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);

        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void Save() => System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
    }

    // The project's layer names, as its settings give them.
    public static class LayerMask
    {
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "player", "Lypa" };

        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
    }

    // Editor drawing only; nothing is drawn in a player.
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>A .wav becomes an AudioClip, a .json the ScriptableObject its "$type" names; missing gives null.</summary>
        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out Object found))
                return found;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            Object asset = null;
            if (System.IO.File.Exists(file + ".wav"))
                asset = AudioClip.FromWav(Path.GetFileName(path), System.IO.File.ReadAllBytes(file + ".wav"));
            else if (System.IO.File.Exists(file + ".json"))
            {
                string json = System.IO.File.ReadAllText(file + ".json");
                string type = JsonDocument.Parse(json).RootElement.GetProperty("$type").GetString();
                var so = ScriptableObject.CreateInstance(JsonUtility.FindType(type));
                JsonUtility.FromJsonOverwrite(json, so);
                asset = so;
            }
            if (asset != null)
                asset.name = Path.GetFileName(path);
            return cache[path] = asset;
        }
    }
}
