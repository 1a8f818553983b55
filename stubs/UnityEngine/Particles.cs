// Stand-in for the engine's particle system: play state and settings, no particles.
// Playing: emitting from Play until Stop or, when not looping, until `duration` has passed; after
// emission ends the system stays playing for startLifetime (its last particles) and then stops.
// Stop with StopEmittingAndClear stops at once. Time advances with Time.deltaTime in Update.
// playOnAwake systems start when they become active; deactivation stops and clears them.
// The module structs (main, emission) write through to their system, as the engine's do.
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        // settings (reached through the modules)
        float m_Duration = 5f;
        bool m_Loop = true;
        bool m_PlayOnAwake = true;
        MinMaxCurve m_StartLifetime = 5f;
        MinMaxCurve m_StartSpeed = 5f;
        MinMaxGradient m_StartColor = Color.white;
        bool m_EmissionEnabled = true;
        MinMaxCurve m_RateOverTime = 10f;

        // run state, not copied by Instantiate
        [System.NonSerialized] bool m_Playing;     // playing: emitting or with particles left
        [System.NonSerialized] bool m_Emitting;
        [System.NonSerialized] float m_Time;       // seconds since Play
        [System.NonSerialized] float m_Linger;     // seconds left for the last particles once emission ended

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public bool isPlaying { get { return m_Playing; } }

        ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (!ps.m_Playing) ps.m_Time = 0f;
                ps.m_Playing = true;
                ps.m_Emitting = true;
            }
        }

        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.Halt();
                else ps.EndEmission();
            }
        }

        void EndEmission()
        {
            if (!m_Playing || !m_Emitting) return;
            m_Emitting = false;
            m_Linger = m_StartLifetime.constantMax;
        }

        void Halt()
        {
            m_Playing = m_Emitting = false;
            m_Time = m_Linger = 0f;
        }

        void OnEnable() { if (m_PlayOnAwake) Play(false); }
        void OnDisable() { Halt(); }

        void Update()
        {
            if (!m_Playing) return;
            float dt = Time.deltaTime;
            m_Time += dt;
            if (m_Emitting)
            {
                if (!m_Loop && m_Time >= m_Duration) EndEmission();
            }
            else if ((m_Linger -= dt) <= 0f) Halt();
        }

        public struct MainModule
        {
            readonly ParticleSystem m_PS;
            internal MainModule(ParticleSystem ps) { m_PS = ps; }

            public float duration { get { return m_PS.m_Duration; } set { m_PS.m_Duration = value; } }
            public bool loop { get { return m_PS.m_Loop; } set { m_PS.m_Loop = value; } }
            public bool playOnAwake { get { return m_PS.m_PlayOnAwake; } set { m_PS.m_PlayOnAwake = value; } }
            public MinMaxCurve startLifetime { get { return m_PS.m_StartLifetime; } set { m_PS.m_StartLifetime = value; } }
            public MinMaxGradient startColor { get { return m_PS.m_StartColor; } set { m_PS.m_StartColor = value; } }

            // For constant curves the multiplier is the constant.
            public float startSpeedMultiplier
            {
                get { return m_PS.m_StartSpeed.constantMax; }
                set
                {
                    MinMaxCurve c = m_PS.m_StartSpeed;
                    c.constantMax = value;
                    m_PS.m_StartSpeed = c;
                }
            }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_PS;
            internal EmissionModule(ParticleSystem ps) { m_PS = ps; }

            public bool enabled { get { return m_PS.m_EmissionEnabled; } set { m_PS.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return m_PS.m_RateOverTime; } set { m_PS.m_RateOverTime = value; } }
        }

        // Constant curves only.
        public struct MinMaxCurve
        {
            public float constantMax;

            public MinMaxCurve(float constant) { constantMax = constant; }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        // A single colour.
        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color) { this.color = color; }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
    }

    public class ParticleSystemRenderer : Renderer { }
}
