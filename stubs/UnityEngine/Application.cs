// Stand-in for the Unity engine (UnityEngine): Application (paths from settings, levels), Time, Screen, SystemInfo, PlayerPrefs (kept in a file), Resources and TextAsset, Debug, Random, QualitySettings, Handheld and their enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Chinese = 6, English = 10, Unknown = 42 }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
    public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }
    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum ThreadPriority { Low, BelowNormal, Normal, High = 4 }

    public static class Application
    {
        static string Setting(string name, string fallback) { string v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? fallback : v; }
        /// <summary>
        /// dataPath comes from the UNITY_DATA_PATH variable, or else a data folder beside the
        /// program, not from where a Unity player is installed.
        /// </summary>
        public static string dataPath => Setting("UNITY_DATA_PATH", Path.Combine(AppContext.BaseDirectory, "data"));
        public static string persistentDataPath
        {
            get
            {
                string home = Environment.GetEnvironmentVariable("HOME") ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                string path = Setting("UNITY_PERSISTENT_DATA_PATH", Path.Combine(home, ".local", "share", "game"));
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static string loadedLevelName { get; internal set; } = "";
        public static bool isEditor => false;
        public static bool isPlaying => true;
        /// <summary>
        /// platform is always LinuxPlayer and isEditor always false here, whatever the host, while
        /// Unity reports the platform it actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability => NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only Chinese and English are told apart here, and every other language gives
                // Unknown, where Unity names many more languages.
                switch (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "zh": return SystemLanguage.Chinese;
                    case "en": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }
        /// <summary>
        /// targetFrameRate and runInBackground are only stored, and each frame advances by
        /// Engine.DeltaTime whatever they hold, while Unity paces its frames by targetFrameRate.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        // Levels switch between frames; Engine.SceneLoader builds them.
        public static void LoadLevel(string name) => Engine.RequestLevel(name, false);
        public static AsyncOperation LoadLevelAsync(string name) => Engine.RequestLevel(name, false);
        public static AsyncOperation LoadLevelAdditiveAsync(string name) => Engine.RequestLevel(name, true);
        /// <summary>
        /// Any name counts as loadable once Engine.SceneLoader is set, where Unity checks that the
        /// level is in the build.
        /// </summary>
        public static bool CanStreamedLevelBeLoaded(string levelName) => Engine.SceneLoader != null;
        // Nothing is drawn, so there is no picture to save.
        public static void CaptureScreenshot(string filename) { }
        /// <summary>
        /// OpenURL only logs the address, while Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        /// <summary>
        /// Quit only sets Engine.QuitRequested, while Unity closes the player.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Time
    {
        static float frameDelta;
        internal static bool inFixedStep;
        internal static float levelLoadTime;
        public static float deltaTime { get => inFixedStep ? fixedDeltaTime : frameDelta; internal set => frameDelta = value; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float timeScale { get; set; } = 1f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad => time - levelLoadTime;
        internal static void Reset()
        {
            frameDelta = 0f; inFixedStep = false; levelLoadTime = 0f; fixedDeltaTime = 0.02f; maximumDeltaTime = 1f / 3f;
            timeScale = 1f; time = 0f; frameCount = 0; realtimeSinceStartup = 0f;
        }
    }

    public struct Resolution { public int width, height, refreshRate; }

    public static class Screen
    {
        /// <summary>
        /// The screen starts at 960 by 640 and changes only through SetResolution, which ignores
        /// fullscreen, and currentResolution always reports 60 Hz, while Unity reports the real
        /// display.
        /// </summary>
        public static int width { get; private set; } = 960;
        public static int height { get; private set; } = 640;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
    }

    public static class SystemInfo
    {
        public static string deviceModel => Environment.MachineName;
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                using (var sha = System.Security.Cryptography.SHA1.Create())
                    return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(id)).Select(b => b.ToString("x2")));
            }
        }
        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
        public static int processorCount => Environment.ProcessorCount;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        // No graphics device here: nothing is known about one.
        public static int graphicsMemorySize => 0;
        public static int graphicsPixelFillrate => -1;
        public static int graphicsShaderLevel => 0;
    }

    public static class QualitySettings
    {
        public static int masterTextureLimit { get; set; }
        public static BlendWeights blendWeights { get; set; } = BlendWeights.FourBones;
    }

    public static class Handheld
    {
        // No screen to play a movie on: it ends at once.
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { }
    }

    // Kept in <persistentDataPath>/PlayerPrefs.txt, one "type key value" line each, written when changed (at Save and at the end of each frame).
    public static class PlayerPrefs
    {
        static Dictionary<string, KeyValuePair<char, string>> values;
        static bool dirty;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        static Dictionary<string, KeyValuePair<char, string>> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, KeyValuePair<char, string>>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length == 3 && p[0].Length == 1) values[Uri.UnescapeDataString(p[1])] = new KeyValuePair<char, string>(p[0][0], Uri.UnescapeDataString(p[2]));
                    }
                AppDomain.CurrentDomain.ProcessExit += (s, e) => Save();
                return values;
            }
        }
        static void Set(string key, char type, string value) { Values[key] = new KeyValuePair<char, string>(type, value); dirty = true; }
        static string Get(string key, char type) => Values.TryGetValue(key, out var v) && v.Key == type ? v.Value : null;
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");
        public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) dirty = true; }
        public static void DeleteAll() { Values.Clear(); dirty = true; }
        public static void Save()
        {
            if (!dirty || values == null) return;
            dirty = false;
            string temp = FilePath + ".tmp";
            File.WriteAllLines(temp, values.Select(v => v.Value.Key + "\t" + Uri.EscapeDataString(v.Key) + "\t" + Uri.EscapeDataString(v.Value.Value)));
            File.Move(temp, FilePath, true);
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; }
        public string text => new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
        public TextAsset(byte[] bytes) { this.bytes = bytes; }
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".xml", ".bytes", ".json" };
        public static Object Load(string path) => Load(path, typeof(Object));
        // A registered asset, else a text asset from <dataPath>/Resources, else a blank placeholder of the asked type (a GameObject: an inactive blank prefab).
        public static Object Load(string path, Type type)
        {
            if (Engine.resources.TryGetValue(path, out var asset) && type.IsInstanceOfType(asset)) return asset;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type.IsAssignableFrom(typeof(TextAsset)))
                foreach (string ext in textExtensions)
                {
                    string file = Path.Combine(Application.dataPath, "Resources", path + ext);
                    if (File.Exists(file)) return Engine.resources[path] = new TextAsset(File.ReadAllBytes(file)) { name = name };
                }
            // Unity returns null for a path that holds no resource, but here a GameObject path
            // instead gives an inactive empty prefab and registers it.
            if (type == typeof(GameObject))
            {
                var prefab = new GameObject(name);
                prefab.SetActive(false);
                Engine.RegisterResource(path, prefab);
                return prefab;
            }
            if (type.IsAbstract || type == typeof(Object) || typeof(Component).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null) return null;
            var blank = (Object)Activator.CreateInstance(type);
            blank.name = name;
            return Engine.resources[path] = blank;
        }
        // An editor-only call: the player has no asset database, so it finds nothing.
        public static Object LoadAssetAtPath(string assetPath, Type type) => null;
        /// <summary>
        /// Nothing is unloaded here: the operation is done at once and registered assets stay in
        /// Engine.resources, unlike Unity, which frees unused assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
        /// <summary>
        /// DrawRay draws nothing here, while Unity draws the ray as a line in the editor.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f) { }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();
        // The same numbers again from the start (for tests).
        internal static void Reset() => generator = new System.Random(0);
        public static float value => (float)generator.NextDouble();
        public static int Range(int min, int max) => max > min ? generator.Next(min, max) : min;
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }
}
