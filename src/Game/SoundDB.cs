/*
 * Maps each SND value to the clip of the same name at startup. The single instance is kept across
 * scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class SoundDB : MonoBehaviour
    {
        public static SoundDB Instance;

        public Dictionary<SND, AudioClip> Clips = new Dictionary<SND, AudioClip>();
        public List<AudioClip> sclips;

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(this);
            for (int i = 0; i < sclips.Count; i++)
            {
                // Throws if a clip name matches no SND member; when two clips share a name, the
                // later one wins.
                SND snd = (SND)System.Enum.Parse(typeof(SND), sclips[i].name);
                Clips[snd] = sclips[i];
            }
        }
    }
}
