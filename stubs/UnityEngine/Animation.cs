// Plain stand-in of Unity's Animation, AnimationState, AnimationClip and Animator: nothing is posed; clips run their length in game time and parameters are kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        /// <summary>Seconds; settable in the stand-in so the host can make blank clips.</summary>
        public float length { get; set; }
    }

    public sealed class AnimationState
    {
        internal readonly string name;
        internal readonly AnimationClip clip;

        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
        }

        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } }
    }

    /// <summary>Legacy animation: a played state runs in game time until its clip's length is used up, unless it loops or clamps forever.</summary>
    public sealed class Animation : Behaviour, IEnumerable
    {
        [SerializeField] AnimationClip[] m_Clips = new AnimationClip[0];
        [SerializeField] string[] m_Names = new string[0];
        [NonSerialized] List<AnimationState> states;

        [field: SerializeField] public AnimationClip clip { get; set; }
        [field: SerializeField] public WrapMode wrapMode { get; set; }

        List<AnimationState> States()
        {
            if (states == null)
            {
                states = new List<AnimationState>();
                for (int i = 0; i < m_Clips.Length; i++) states.Add(new AnimationState(m_Names[i], m_Clips[i]));
            }
            if (clip != null && !states.Any(s => s.clip == clip)) states.Add(new AnimationState(clip.name, clip));
            return states;
        }

        public AnimationState this[string name] { get { return States().FirstOrDefault(s => s.name == name); } }

        public bool isPlaying { get { return States().Any(s => s.enabled); } }

        public IEnumerator GetEnumerator() { return States().ToList().GetEnumerator(); }

        /// <summary>Adds the clip as a state of that name, replacing a state of the same name.</summary>
        public void AddClip(AnimationClip clip, string newName)
        {
            int i = Array.IndexOf(m_Names, newName);
            if (i < 0)
            {
                m_Clips = m_Clips.Concat(new[] { clip }).ToArray();
                m_Names = m_Names.Concat(new[] { newName }).ToArray();
            }
            else
            {
                m_Clips = (AnimationClip[])m_Clips.Clone();
                m_Clips[i] = clip;
            }
            States().RemoveAll(s => s.name == newName);
            states.Add(new AnimationState(newName, clip));
        }

        /// <summary>Plays the default clip's state from its start and stops the others.</summary>
        public bool Play()
        {
            AnimationState p = clip == null ? null : States().FirstOrDefault(s => s.clip == clip);
            if (p == null) return false;
            foreach (AnimationState s in states)
            {
                s.enabled = false;
                s.time = 0f;
            }
            p.enabled = true;
            p.weight = 1f;
            return true;
        }

        /// <summary>Starts the named state without stopping the others.</summary>
        public void Blend(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return;
            s.enabled = true;
            s.weight = 1f;
        }

        /// <summary>Poses the object at the states' times: nothing to pose here.</summary>
        public void Sample() { }

        void Update()
        {
            foreach (AnimationState s in States())
            {
                if (!s.enabled) continue;
                s.time += Time.deltaTime * s.speed;
                WrapMode m = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
                if (m == WrapMode.Loop || m == WrapMode.PingPong || m == WrapMode.ClampForever) continue;
                if (s.time >= s.length)
                {
                    s.enabled = false;
                    s.time = 0f;
                }
            }
        }
    }

    public sealed class AnimatorControllerParameter
    {
        public string name { get; set; }
    }

    /// <summary>Keeps the parameters it is given; no state machine runs.</summary>
    public sealed class Animator : Behaviour
    {
        [SerializeField] string[] m_Declared = new string[0];
        [NonSerialized] readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>Stand-in only: raised on every SetBool, so the host can let a flag drive what the controller would.</summary>
        public static event Action<Animator, string, bool> BoolChanged;

        [field: SerializeField] public bool applyRootMotion { get; set; }

        /// <summary>The declared parameters, then the others the code has set.</summary>
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                return m_Declared.Concat(values.Keys).Distinct()
                    .Select(n => new AnimatorControllerParameter { name = n }).ToArray();
            }
        }

        /// <summary>Stand-in only: declares the controller's parameters, as the controller asset would.</summary>
        public void DeclareParameters(params string[] names) { m_Declared = m_Declared.Concat(names).Distinct().ToArray(); }

        public void SetBool(string name, bool value)
        {
            values[name] = value;
            if (BoolChanged != null) BoolChanged(this, name, value);
        }

        public void SetInteger(string name, int value) { values[name] = value; }

        public void SetTrigger(string name) { values[name] = true; }

        /// <summary>Stops playback: nothing plays here.</summary>
        public void Stop() { }
    }
}
