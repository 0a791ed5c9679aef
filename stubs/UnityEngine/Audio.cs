// Plain stand-in of Unity's audio: nothing is heard; a source plays for its clip's length on the unscaled clock.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>Seconds; settable in the stand-in so the host can make blank clips.</summary>
        public float length { get; set; }
    }

    public static class AudioSettings
    {
        /// <summary>Seconds of unscaled time since the engine started.</summary>
        public static double dspTime { get { return Time.realtimeSinceStartup; } }
    }

    public sealed class AudioSource : Behaviour
    {
        [NonSerialized] double start = double.NaN;

        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public float volume { get; set; } = 1f;
        [field: SerializeField] public bool mute { get; set; }
        [field: SerializeField] public bool loop { get; set; }

        /// <summary>True from Play until the clip's length has passed (scheduled plays count from the call), or for ever while looping.</summary>
        public bool isPlaying
        {
            get { return clip != null && !double.IsNaN(start) && (loop || AudioSettings.dspTime < start + clip.length); }
        }

        public void Play() { start = AudioSettings.dspTime; }

        public void PlayScheduled(double time) { start = time; }

        public void Stop() { start = double.NaN; }
    }
}
