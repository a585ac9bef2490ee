// Stand-in for UnityEngine's Time, Debug, Application, Screen, Cursor, Resources, ScreenCapture and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        private static float _timeScale = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeSinceLevelLoad => time;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = Engine.Step;
        public static float fixedTime => time;
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }
        public static bool inFixedTimeStep { get; internal set; }
        public static float timeScale
        {
            get => _timeScale;
            set
            {
                if (value < 0) throw new ArgumentException("Time.timeScale must be positive.");
                _timeScale = value;
            }
        }

        internal static void BeginFrame(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * _timeScale;
            unscaledTime += step;
            time += deltaTime;
        }

        internal static void Reset()
        {
            _timeScale = 1f; time = 0; unscaledTime = 0; deltaTime = 0; unscaledDeltaTime = 0; frameCount = 0;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        public static void Log(object message) => Engine.Log(Text(message), LogType.Log);
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Engine.Log(Text(message), LogType.Warning);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Engine.Log(Text(message), LogType.Error);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e) => Engine.ReportException(e);
        public static void LogException(Exception e, Object context) => Engine.ReportException(e);
        public static void Assert(bool condition) { if (!condition) Engine.Log("Assertion failed", LogType.Assert); }
        public static void Assert(bool condition, object message) { if (!condition) Engine.Log(Text(message), LogType.Assert); }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        private static string Text(object m) => m?.ToString() ?? "Null";
    }

    public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, WindowsEditor, OSXEditor, LinuxEditor }
    public enum SystemLanguage { Japanese, English, Unknown }

    public static class Application
    {
        private static string Home => Environment.GetEnvironmentVariable("GAME_HOME") is { Length: > 0 } h ? h : "./.game";
        public static string persistentDataPath => Path.GetFullPath(Path.Combine(Home, "persistent"));
        public static string dataPath => Path.GetFullPath(Path.Combine(Home, "Game_Data"));
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string temporaryCachePath => Path.Combine(Path.GetTempPath(), "game-cache");
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isFocused => true;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.Japanese;
        public static string version => "1.0";
        public static string productName => "Game";
        public static string companyName => "";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct Resolution
    {
        public int width, height;
        public override string ToString() => $"{width} x {height}";
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static float dpi => 96f;
        public static bool fullScreen { get; set; }
        public static FullScreenMode fullScreenMode { get; set; }
        public static ScreenOrientation orientation
        {
            get => width >= height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
            set { }
        }
        public static Resolution currentResolution => new() { width = width, height = height };
        public static void SetResolution(int w, int h, bool full) => Resize(w, h);
        public static void SetResolution(int w, int h, FullScreenMode mode) => Resize(w, h);

        /// <summary>The window's new size (the player's resize).</summary>
        public static void Resize(int w, int h)
        {
            width = w; height = h;
            Canvas.SyncScreenCanvases();
        }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { }
    }
    public enum CursorMode { Auto, ForceSoftware }

    public static class Resources
    {
        /// <summary>No assets ship with the stand-in: every load finds nothing.</summary>
        public static T Load<T>(string path) where T : Object => null;
        public static Object Load(string path) => null;
        public static Object Load(string path, Type type) => null;
        public static T[] LoadAll<T>(string path) where T : Object => Array.Empty<T>();
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.FindObjects<T>(true).ToArray();
        public static void UnloadUnusedAssets() { }
    }

    public static class ScreenCapture
    {
        /// <summary>The renderer is a stand-in: a blank PNG placeholder of the screen's size is written.</summary>
        public static void CaptureScreenshot(string filename) => CaptureScreenshot(filename, 1);
        public static void CaptureScreenshot(string filename, int superSize)
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(filename));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            var tex = new Texture2D(Math.Max(1, Screen.width / 8), Math.Max(1, Screen.height / 8));
            File.WriteAllBytes(filename, tex.EncodeToPNG());
        }
    }

    public static class JsonUtility
    {
        private static readonly Newtonsoft.Json.JsonSerializerSettings Settings = new()
        {
            ContractResolver = new UnityContractResolver(),
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : Newtonsoft.Json.JsonConvert.SerializeObject(obj,
                prettyPrint ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None, Settings);
        public static T FromJson<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json, Settings);
        public static object FromJson(string json, Type type) => Newtonsoft.Json.JsonConvert.DeserializeObject(json, type, Settings);
        public static void FromJsonOverwrite(string json, object target) => Newtonsoft.Json.JsonConvert.PopulateObject(json, target, Settings);

        /// <summary>Public and [SerializeField] fields only, no properties, as Unity serializes.</summary>
        private sealed class UnityContractResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                Engine.Fields(objectType).Where(Engine.IsSerialized).Cast<MemberInfo>().ToList();

            protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(MemberInfo member, Newtonsoft.Json.MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }
    }
}
