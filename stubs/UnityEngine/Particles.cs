// Plain stand-in of Unity's ParticleSystem: no particles are simulated; it holds the settings that are set and gives them back.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] bool m_EmissionEnabled = true;
        [SerializeField] MinMaxCurve m_Rate = new MinMaxCurve(10f);

        [field: SerializeField] public Color startColor { get; set; } = Color.white;
        [field: SerializeField] public float startSize { get; set; } = 1f;

        /// <summary>Seconds; settable in the stand-in so the host can match a scene's value.</summary>
        [field: SerializeField] public float duration { get; set; } = 5f;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play() { }
        public void Play(bool withChildren) { }
        public void Stop() { }
        public void Emit(int count) { }

        /// <summary>A view of its system's emission settings: setting through a copy changes the system.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled
            {
                get { return system.m_EmissionEnabled; }
                set { system.m_EmissionEnabled = value; }
            }

            public MinMaxCurve rate
            {
                get { return system.m_Rate; }
                set { system.m_Rate = value; }
            }
        }

        /// <summary>A constant, or a curve scaled by a multiplier (not kept: nothing reads it back).</summary>
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) : this()
            {
                this.constant = constant;
            }

            public MinMaxCurve(float multiplier, AnimationCurve curve) : this()
            {
                this.curve = curve;
            }

            public float constant { get; set; }
            public AnimationCurve curve { get; set; }
        }
    }
}
