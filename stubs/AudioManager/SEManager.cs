// Stand-in for the audio library's SEManager: no clip ships (Resources finds none), so effects are only looked up.
using UnityEngine;

namespace AudioManager
{
    public class SEManager : SingletonMonoBehaviour<SEManager>
    {
        /// <summary>Plays the clip at Resources/path once; a missing clip is logged and not played.</summary>
        public void Play(string path)
        {
            if (Resources.Load<AudioClip>(path) == null) Debug.LogWarning($"SE \"{path}\" is not in Resources.");
        }
    }
}
