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
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = Engine.Step;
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

        /// <summary>
        /// Frames advance by the step passed in rather than by measured real time as in Unity, so
        /// deltaTime is that step times timeScale.
        /// </summary>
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
        public static void Log(object message) => Engine.Log(Text(message), LogType.Log);
        public static void LogWarning(object message) => Engine.Log(Text(message), LogType.Warning);
        public static void LogError(object message) => Engine.Log(Text(message), LogType.Error);
        private static string Text(object m) => m?.ToString() ?? "Null";
    }

    public static class Application
    {
        /// <summary>
        /// Both paths come from the GAME_HOME environment variable, or "./.game" when it is unset
        /// or empty, not from Unity's per-platform locations.
        /// </summary>
        private static string Home => Environment.GetEnvironmentVariable("GAME_HOME") is { Length: > 0 } h ? h : "./.game";
        public static string persistentDataPath => Path.GetFullPath(Path.Combine(Home, "persistent"));
        public static string dataPath => Path.GetFullPath(Path.Combine(Home, "Game_Data"));
        public static void Quit() => Quit(0);
        /// <summary>
        /// The exit code is ignored and nothing stops at once: only a flag is set, unlike Unity,
        /// where the player quits.
        /// </summary>
        public static void Quit(int exitCode)
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;

        /// <summary>The window's new size (the player's resize).</summary>
        public static void Resize(int w, int h)
        {
            width = w; height = h;
            Canvas.SyncScreenCanvases();
        }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class Resources
    {
        /// <summary>No assets ship with the stand-in: every load finds nothing.</summary>
        public static T Load<T>(string path) where T : Object => null;
        public static Object Load(string path, Type type) => null;
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.FindObjects<T>(true).ToArray();
    }

    public static class ScreenCapture
    {
        /// <summary>The renderer is a stand-in: a blank PNG placeholder of the screen's size is written.</summary>
        public static void CaptureScreenshot(string filename) => CaptureScreenshot(filename, 1);
        /// <summary>
        /// superSize is ignored, and the image is an eighth of the screen's width and height, at
        /// least 1 pixel each (240×135 for 1920×1080). Unity instead captures the rendered frame
        /// scaled by superSize.
        /// </summary>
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
