// Stand-in for UnityEngine.SceneManagement: scenes are the setups example/ registers with Engine.RegisterScene.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single is defined in this stub; Unity's LoadSceneMode also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool IsValid() => !string.IsNullOrEmpty(name);
        public override string ToString() => name;
        /// <summary>
        /// Scenes compare by name in this stub, whereas Unity compares scene handles.
        /// </summary>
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

        public static Scene GetActiveScene() => new() { name = Engine.activeScene, buildIndex = Engine.activeSceneIndex };

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName);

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
