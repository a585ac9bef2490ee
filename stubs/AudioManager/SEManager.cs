// Stand-in for the audio library's SEManager: plays sound effects (clips from Resources) on pooled AudioSources.
using System.Collections.Generic;
using UnityEngine;

namespace AudioManager
{
    /// <summary>Each effect takes an idle AudioSource of this manager, or a new one when all are busy.</summary>
    public class SEManager : SingletonMonoBehaviour<SEManager>
    {
        private readonly List<AudioSource> _sources = new();

        /// <summary>Plays the clip at Resources/path once; a missing clip is logged and not played.</summary>
        public void Play(string path)
        {
            var clip = Resources.Load<AudioClip>(path);
            if (clip == null)
            {
                Debug.LogWarning($"SE \"{path}\" is not in Resources.");
                return;
            }
            var source = _sources.Find(s => s && !s.isPlaying);
            if (source == null) _sources.Add(source = gameObject.AddComponent<AudioSource>());
            source.clip = clip;
            source.loop = false;
            source.volume = 1f;
            source.Play();
        }
    }
}
