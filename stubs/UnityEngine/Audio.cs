// Stand-in for Unity's AudioClip and AudioSource (UnityEngine): no sound; a source keeps its clip's play time on unscaled time.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        // A blank placeholder clip of the given length in seconds (there are no sound files).
        public static AudioClip Create(string name, float length)
        {
            return new AudioClip { name = name, length = length };
        }
    }

    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> live = new List<AudioSource>();

        static AudioSource()
        {
            Engine.Resetting += () => live.Clear();
        }

        bool playing, paused;
        float oneShotLeft;
        public AudioClip clip;
        public bool loop;
        float vol = 1f;
        public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } } // Unity keeps it in 0..1
        public float pitch = 1f;
        public bool mute;
        public bool playOnAwake = true; // kept, not acted on: nothing plays by itself here

        public AudioSource() { live.Add(this); }

        public bool isPlaying { get { return playing || oneShotLeft > 0f; } }
        public float time { get; set; }

        public void Play() { time = 0f; playing = true; paused = false; }
        public void Stop() { time = 0f; playing = paused = false; oneShotLeft = 0f; }
        public void Pause() { paused = playing; playing = false; }
        public void UnPause() { if (paused) playing = true; paused = false; }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null && clip.length > oneShotLeft) oneShotLeft = clip.length;
        }

        // Called by the engine once per frame.
        internal static void Advance(float unscaledDt)
        {
            live.RemoveAll(s => s == null);
            foreach (AudioSource s in live.ToArray())
            {
                if (s.oneShotLeft > 0f) s.oneShotLeft -= unscaledDt;
                if (!s.playing) continue;
                if (s.clip == null) { s.Stop(); continue; }
                s.time += unscaledDt;
                if (s.time < s.clip.length) continue;
                if (s.loop && s.clip.length > 0f) s.time %= s.clip.length;
                else s.Stop();
            }
        }
    }
}
