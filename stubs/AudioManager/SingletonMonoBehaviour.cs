// Stand-in for the audio library's SingletonMonoBehaviour: one live instance per type, found on demand.
using UnityEngine;

namespace AudioManager
{
    /// <summary>Base of the audio managers: the first instance wins, later duplicates destroy themselves.</summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        /// <summary>The live instance, looked up among the active objects when not yet set.</summary>
        public static T Instance
        {
            get
            {
                if (_instance == null) _instance = FindAnyObjectByType<T>();
                if (_instance == null) Debug.LogError(typeof(T).Name + " is not in the scene.");
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (_instance == null) _instance = this as T;
            else if (_instance != this) Destroy(this);
        }
    }
}
