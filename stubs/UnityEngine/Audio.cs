// Stand-in for Unity's AudioClip and AudioSource (UnityEngine): no sound; a source keeps its clip's play time on unscaled time.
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
        bool playing;
        float time; // seconds played of the clip
        public AudioClip clip;
        public bool loop;
        float vol = 1f;
        public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } } // Unity keeps it in 0..1

        public bool isPlaying { get { return playing; } }

        public void Play() { time = 0f; playing = true; }
        public void Stop() { time = 0f; playing = false; }
        public void Pause() { playing = false; }

        // Called by the engine once per frame.
        internal static void Advance(float unscaledDt)
        {
            foreach (Component c in Engine.components)
            {
                AudioSource s = c as AudioSource;
                if (s == null || !s.playing) continue;
                if (s.clip == null) { s.Stop(); continue; }
                s.time += unscaledDt;
                if (s.time < s.clip.length) continue;
                if (s.loop && s.clip.length > 0f) s.time %= s.clip.length;
                else s.Stop();
            }
        }
    }
}
