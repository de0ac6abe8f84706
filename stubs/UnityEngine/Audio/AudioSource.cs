// Stand-in for UnityEngine.AudioSource, AudioClip, AudioListener and AudioRolloffMode: sources keep what
// they play and its position, which runs in unscaled game time (as audio ignores Time.timeScale); no sound.
using System;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    /// A clip is its sample count and rate; a blank placeholder clip (missing art) is silent and 0 seconds long.
    public sealed class AudioClip : Object
    {
        internal int samples;
        internal int frequency = 44100;
        public float length { get { return samples / (float)frequency; } }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public bool spatialize;
        public float spatialBlend;
        public int priority = 128;
        public float maxDistance = 500f;
        public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        [SerializeField] float vol = 1f;
        [NonSerialized] bool playing, paused;
        [NonSerialized] float position, mark, oneShotEnd;

        public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }

        // Seconds into the clip: advances by pitch while playing, wraps when looping, ends otherwise.
        float Position()
        {
            if (!playing) return position;
            position += (Time.unscaledTime - mark) * Mathf.Abs(pitch);
            mark = Time.unscaledTime;
            float length = clip ? clip.length : 0f;
            if (position > length)
            {
                if (loop && length > 0f) position %= length;
                else if (!loop) { playing = false; position = 0f; }
            }
            return position;
        }

        public bool isPlaying { get { Position(); return playing || Time.unscaledTime < oneShotEnd; } }
        public int timeSamples
        {
            get { return clip ? (int)(Position() * clip.frequency) : 0; }
            set { Position(); if (clip) position = Mathf.Clamp(value, 0, clip.samples) / (float)clip.frequency; }
        }

        public void Play()
        {
            if (!clip) return;
            playing = true;
            paused = false;
            position = 0f;
            mark = Time.unscaledTime;
        }

        public void Stop() { playing = paused = false; position = 0f; oneShotEnd = 0f; }

        // Pause holds the clip's position; UnPause plays on from it.
        public void Pause() { Position(); paused = playing; playing = false; }
        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            playing = true;
            mark = Time.unscaledTime;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip && isActiveAndEnabled) oneShotEnd = Mathf.Max(oneShotEnd, Time.unscaledTime + clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f));
        }

        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() { Stop(); }
    }
}
