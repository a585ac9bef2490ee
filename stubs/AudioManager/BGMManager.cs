// Stand-in for the audio library's BGMManager: no clip ships (Resources finds none), so music is only looked up.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AudioManager
{
    /// <summary>Nothing plays; a fade still calls back after its duration, on unscaled time.</summary>
    public class BGMManager : SingletonMonoBehaviour<BGMManager>
    {
        private readonly List<(float at, Action action)> _callbacks = new();

        /// <summary>Plays the clip at Resources/path; a missing clip is logged and not played.</summary>
        public void Play(string path, float volumeRate = 1, float delay = 0, float pitch = 1, bool isLoop = true, bool allowsDuplicate = false)
        {
            if (Resources.Load<AudioClip>(path) == null) Debug.LogWarning($"BGM \"{path}\" is not in Resources.");
        }

        /// <summary>Calls onComplete once duration seconds have passed.</summary>
        public void FadeOut(float duration, Action onComplete = null)
        {
            if (onComplete != null) _callbacks.Add((Time.unscaledTime + duration, onComplete));
        }

        public bool IsPlaying() => false;

        private void Update()
        {
            foreach (var c in _callbacks.ToArray())
            {
                if (Time.unscaledTime < c.at - 1e-4f) continue;
                _callbacks.Remove(c);
                c.action();
            }
        }
    }
}
