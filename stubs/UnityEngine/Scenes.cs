// Stand-in for UnityEngine.SceneManagement: scenes are the setups example/ registers with Engine.RegisterScene.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => IsValid();
        public string path => "Assets/Scenes/" + name + ".unity";
        public bool IsValid() => !string.IsNullOrEmpty(name);
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects() { var n = name; return Engine.Roots.Where(r => r._scene == n).ToArray(); }
        public override string ToString() => name;
        public static bool operator ==(Scene a, Scene b) => a.name == b.name;
        public static bool operator !=(Scene a, Scene b) => a.name != b.name;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount => 1;
        public static int sceneCountInBuildSettings => Engine.Scenes.Count;

        public static Scene GetActiveScene() => new() { name = Engine.activeScene, buildIndex = Engine.activeSceneIndex };
        public static Scene GetSceneByName(string name) => name == Engine.activeScene ? GetActiveScene() : default;

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.RequestLoad(sceneName);
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.Scenes.Count)
                Debug.LogError($"Scene with build index {sceneBuildIndex} couldn't be loaded.");
            else Engine.RequestLoad(Engine.Scenes[sceneBuildIndex]);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            Engine.RequestLoad(sceneName);
            UnityAction<Scene, LoadSceneMode> done = null;
            done = (s, m) => { sceneLoaded -= done; op.Complete(); };
            sceneLoaded += done;
            return op;
        }

        internal static Scene SceneOf(GameObject go) =>
            new() { name = go._scene, buildIndex = go._scene == Engine.activeScene ? Engine.activeSceneIndex : -1 };

        internal static void RaiseLoaded(Scene scene, Scene previous)
        {
            activeSceneChanged?.Invoke(previous, scene);
            foreach (var d in sceneLoaded?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                try { ((UnityAction<Scene, LoadSceneMode>)d)(scene, LoadSceneMode.Single); }
                catch (Exception e) { Engine.ReportException(e); }
            }
        }
        internal static void RaiseUnloaded(Scene scene) => sceneUnloaded?.Invoke(scene);
        internal static void ClearHandlers() { sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }
    }
}
