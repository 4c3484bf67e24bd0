// Stand-in for Unity's Animation, AnimationCurve and Keyframe (UnityEngine): a clip "plays" for `length` seconds of game time; curves are linear between keys.
using System;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        float endTime = float.NegativeInfinity;
        public float length = 1f;   // seconds a Play lasts

        public bool isPlaying { get { return Time.time < endTime; } }

        /// <summary>
        /// Play gives true and only sets when isPlaying ends; Unity returns false when there is no
        /// default clip.
        /// </summary>
        public bool Play()
        {
            endTime = Time.time + length;
            return true;
        }
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    public class AnimationCurve
    {
        Keyframe[] _keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return (Keyframe[])_keys.Clone(); }
            set
            {
                _keys = value != null ? (Keyframe[])value.Clone() : new Keyframe[0];
                Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        // Linear between keys, clamped to the first and last values outside them.
        public float Evaluate(float time)
        {
            // Unity shapes each segment by its keys' tangents, so its curves can bend where this
            // one stays straight.
            if (_keys.Length == 0) return 0f;
            if (time <= _keys[0].time) return _keys[0].value;
            for (int i = 1; i < _keys.Length; i++)
            {
                if (time <= _keys[i].time)
                {
                    Keyframe a = _keys[i - 1], b = _keys[i];
                    float span = b.time - a.time;
                    return span <= 0f ? b.value : a.value + (b.value - a.value) * (time - a.time) / span;
                }
            }
            return _keys[_keys.Length - 1].value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }
    }
}
