// Stand-in for the engine's audio: clips and sources as state, no sound is made.
// A source plays from Play until Stop, Pause, deactivation, or (not looping) the end of its clip;
// its time advances with Time.unscaledDeltaTime * |pitch| in Update, as audio ignores the time scale.
// Play on a paused source resumes it. playOnAwake sources start when they become active.
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int m_Samples, m_Frequency;

        AudioClip() { }

        // The engine's factory for clips made in code; the stand-in keeps only the sizes.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
        }

        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }

        public bool UnloadAudioData() { return true; }
    }

    public class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        AudioMixerGroup m_Output;
        bool m_Loop, m_PlayOnAwake = true;
        float m_Volume = 1f, m_Pitch = 1f;
        int m_Priority = 128;
        [System.NonSerialized] bool m_Playing, m_Paused;   // run state, not copied by Instantiate
        [System.NonSerialized] float m_Time;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public AudioMixerGroup outputAudioMixerGroup { get { return m_Output; } set { m_Output = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public int priority { get { return m_Priority; } set { m_Priority = value; } }
        public bool isPlaying { get { return m_Playing; } }

        public void Play()
        {
            if (m_Clip == null) return;
            if (!m_Paused) m_Time = 0f;
            m_Playing = true;
            m_Paused = false;
        }

        public void Stop()
        {
            m_Playing = m_Paused = false;
            m_Time = 0f;
        }

        public void Pause()
        {
            if (!m_Playing) return;
            m_Playing = false;
            m_Paused = true;
        }

        void OnEnable() { if (m_PlayOnAwake) Play(); }
        void OnDisable() { Stop(); }

        void Update()
        {
            if (!m_Playing) return;
            if (m_Clip == null) { Stop(); return; }
            float len = m_Clip.length;
            m_Time += Time.unscaledDeltaTime * Mathf.Abs(m_Pitch);
            if (m_Time < len) return;
            if (m_Loop && len > 0f) m_Time %= len;
            else Stop();
        }
    }
}
