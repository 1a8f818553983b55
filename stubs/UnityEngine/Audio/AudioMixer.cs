// Stand-in for the engine's audio mixer: exposed parameters as named floats, and its groups.
// Stand-in API (the engine builds mixers in the editor): new AudioMixer(name) and
// new AudioMixerGroup(mixer, name). SetFloat accepts any parameter name; GetFloat finds the
// ones that were set.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();

        public AudioMixer(string name) { this.name = name; }

        public bool SetFloat(string name, float value) { m_Params[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return m_Params.TryGetValue(name, out value); }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixerGroup(AudioMixer mixer, string name) { this.name = name; }
    }
}
