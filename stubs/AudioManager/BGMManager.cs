// Stand-in for the audio library's BGMManager: plays, loops and fades music (clips from Resources) on AudioSources.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AudioManager
{
    /// <summary>Each track plays on an AudioSource of this manager; delays and fades run on unscaled time.</summary>
    public class BGMManager : SingletonMonoBehaviour<BGMManager>
    {
        private const float Epsilon = 1e-4f;

        private class Track
        {
            public AudioSource source;
            public float volume, startAt = -1f, fadeStart = -1f, fadeDuration;
        }

        private readonly List<AudioSource> _sources = new();
        private readonly List<Track> _tracks = new();
        private readonly List<(float at, Action action)> _callbacks = new();

        /// <summary>
        /// Plays the clip at Resources/path after delay seconds; unless allowsDuplicate, what plays is stopped first.
        /// A missing clip is logged and not played.
        /// </summary>
        public void Play(string path, float volumeRate = 1, float delay = 0, float pitch = 1, bool isLoop = true, bool allowsDuplicate = false)
        {
            var clip = Resources.Load<AudioClip>(path);
            if (clip == null)
            {
                Debug.LogWarning($"BGM \"{path}\" is not in Resources.");
                return;
            }
            if (!allowsDuplicate)
                foreach (var t in _tracks.ToArray()) Stop(t);
            var source = _sources.Find(s => s && !_tracks.Exists(t => t.source == s));
            if (source == null) _sources.Add(source = gameObject.AddComponent<AudioSource>());
            source.clip = clip;
            source.volume = volumeRate;
            source.pitch = pitch;
            source.loop = isLoop;
            var track = new Track { source = source, volume = volumeRate };
            _tracks.Add(track);
            if (delay > 0f) track.startAt = Time.unscaledTime + delay;
            else source.Play();
        }

        /// <summary>Lowers every track to silence over duration seconds, stops them, then calls onComplete.</summary>
        public void FadeOut(float duration, Action onComplete = null)
        {
            var now = Time.unscaledTime;
            foreach (var t in _tracks)
                if (t.fadeStart < 0f) { t.fadeStart = now; t.fadeDuration = duration; }
            if (onComplete != null) _callbacks.Add((now + duration, onComplete));
        }

        /// <summary>Whether a track plays or waits for its delay.</summary>
        public bool IsPlaying() => _tracks.Exists(t => t.startAt >= 0f || t.source.isPlaying);

        private void Stop(Track track)
        {
            track.source.Stop();
            track.source.volume = track.volume;
            _tracks.Remove(track);
        }

        private void Update()
        {
            var now = Time.unscaledTime;
            foreach (var t in _tracks.ToArray())
            {
                if (t.startAt >= 0f && now >= t.startAt - Epsilon)
                {
                    t.startAt = -1f;
                    t.source.Play();
                }
                if (t.fadeStart >= 0f)
                {
                    var elapsed = now - t.fadeStart;
                    t.source.volume = t.volume * (1f - (t.fadeDuration > 0f ? Mathf.Clamp01(elapsed / t.fadeDuration) : 1f));
                    if (elapsed >= t.fadeDuration - Epsilon) { Stop(t); continue; }
                }
                if (t.startAt < 0f && !t.source.isPlaying) Stop(t);
            }
            foreach (var c in _callbacks.ToArray())
            {
                if (now < c.at - Epsilon) continue;
                _callbacks.Remove(c);
                c.action();
            }
        }
    }
}
