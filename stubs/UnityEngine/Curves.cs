// Plain stand-in of Unity's AnimationCurve, Keyframe, WrapMode and Gradient: keyed curves evaluated as Unity does.
using System;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    /// <summary>
    /// Unity's Keyframe also has weightedMode, inWeight and outWeight; this stub has none, so
    /// Evaluate treats every key as unweighted.
    /// </summary>
    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    /// <summary>
    /// Unity's AnimationCurve also has AddKey, MoveKey, RemoveKey, an indexer and the Linear,
    /// EaseInOut and Constant factories; this stub lacks them.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] k = new Keyframe[0];

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public WrapMode preWrapMode { get; set; }
        public WrapMode postWrapMode { get; set; }
        public int length { get { return k.Length; } }

        /// <summary>A copy of the keys, sorted by time; setting replaces them all.</summary>
        public Keyframe[] keys
        {
            get { return (Keyframe[])k.Clone(); }
            set
            {
                k = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(k, (a, b) => a.time.CompareTo(b.time));
            }
        }

        /// <summary>Cubic Hermite between the keys with their tangents; outside them the wrap modes apply.</summary>
        public float Evaluate(float t)
        {
            if (k.Length == 0) return 0f;
            float t0 = k[0].time, t1 = k[k.Length - 1].time, span = t1 - t0;
            if (k.Length == 1 || span <= 0f) return k[0].value;
            if (t < t0 || t > t1)
            {
                WrapMode m = t < t0 ? preWrapMode : postWrapMode;
                if (m == WrapMode.Loop) t = t0 + Mathf.Repeat(t - t0, span);
                else if (m == WrapMode.PingPong) t = t0 + Mathf.PingPong(t - t0, span);
                else return t < t0 ? k[0].value : k[k.Length - 1].value;
            }
            int i = 0;
            while (i < k.Length - 2 && t > k[i + 1].time) i++;
            Keyframe a = k[i], b = k[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return t < b.time ? a.value : b.value;
            float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * a.outTangent * dt
                + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * b.inTangent * dt;
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha, time;

        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    /// <summary>
    /// Unity's Gradient also has a mode that can step from key to key (GradientMode.Fixed); this
    /// stub has no mode and always blends.
    /// </summary>
    [Serializable]
    public class Gradient
    {
        GradientColorKey[] ck = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] ak = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientColorKey[] colorKeys { get { return (GradientColorKey[])ck.Clone(); } set { SetKeys(value, ak); } }
        public GradientAlphaKey[] alphaKeys { get { return (GradientAlphaKey[])ak.Clone(); } set { SetKeys(ck, value); } }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            ck = (GradientColorKey[])colorKeys.Clone();
            ak = (GradientAlphaKey[])alphaKeys.Clone();
            Array.Sort(ck, (a, b) => a.time.CompareTo(b.time));
            Array.Sort(ak, (a, b) => a.time.CompareTo(b.time));
        }

        /// <summary>The colour at time t (0..1): colour and alpha keys each blended linearly.</summary>
        public Color Evaluate(float t)
        {
            int j;
            float f;
            Color c = ck.Length == 0 ? Color.white : Color.Lerp(ck[Seg(ck.Length, n => ck[n].time, t, out j, out f)].color, ck[j].color, f);
            c.a = ak.Length == 0 ? 1f : Mathf.Lerp(ak[Seg(ak.Length, n => ak[n].time, t, out j, out f)].alpha, ak[j].alpha, f);
            return c;
        }

        /// <summary>Index of the key at or before t, the next one in j, and t's fraction between them in f.</summary>
        static int Seg(int count, Func<int, float> time, float t, out int j, out float f)
        {
            int i = 0;
            while (i < count - 1 && t > time(i + 1)) i++;
            j = Math.Min(i + 1, count - 1);
            float d = time(j) - time(i);
            f = d > 0f ? (t - time(i)) / d : 0f;
            return i;
        }
    }
}
