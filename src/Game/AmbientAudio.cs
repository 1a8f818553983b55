/*
 * Hands one ambient sound and its swell list to AAM, on Awake when PlayOnAwake is set or whenever
 * Activate is called.
 */
using UnityEngine;

namespace Game
{
    public class AmbientAudio : MonoBehaviour
    {
        public SND[] NewSwells;
        public bool PlayOnAwake;
        public SND Ambient = SND.AMB_NONE;

        void Awake()
        {
            if (PlayOnAwake) Activate();
        }

        public void Activate()
        {
            AAM.Instance.Activate(Ambient, NewSwells);
        }
    }
}
