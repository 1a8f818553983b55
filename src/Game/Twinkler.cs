// Makes the location details sparkle: TWINKLEDELAY after start, then every TWINKLEPERIOD, one
// active LocDet of LDs, chosen at random, twinkles (LocDet.DoTwinkle). Level points LDs at the
// location's details or at the open zoom's; Pause stops the timer.
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class Twinkler : MonoBehaviour
    {
        public List<LocDet> LDs;

        private float gptimer = CONSTS.TWINKLEDELAY;
        private bool paused;

        private void Update()
        {
            if (paused || LDs == null)
                return;

            gptimer -= GC.dt;
            if (gptimer <= 0f)
            {
                gptimer = CONSTS.TWINKLEPERIOD;

                List<LocDet> active = new List<LocDet>();
                foreach (LocDet ld in LDs)
                {
                    if (ld.gameObject.activeInHierarchy)
                        active.Add(ld);
                }
                if (active.Count > 0)
                    active[Random.Range(0, active.Count)].DoTwinkle();
            }
        }

        public void Pause(bool pause)
        {
            paused = pause;
        }
    }
}
