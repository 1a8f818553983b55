/*
 * Drives scene ambience through the GC singleton. Activate crossfades to a new looping ambient
 * track and loads a set of swell sounds. Update then runs a small loop: phase 0 counts down and
 * plays a random swell, phase 1 waits for the current swell to stop and then restarts the
 * countdown, and phase -1 is idle. Swells are drawn without repeats from a pool that refills once
 * it is empty. Deactivate, Stop and FadeOut end the loop by setting phase to -1.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
    public class AAM : MonoBehaviour
    {
        public static AAM Instance;

        private const float TIME = 18f;
        private const float TRANSITIONDUR = 0.5f;

        public List<SND> Swells = new List<SND>();

        /// <summary>
        /// Holds the swell count from the last Activate, and CleanUp resets it to 0. PreparePool
        /// and GetNextSwell read this count instead of Swells.Count.
        /// </summary>
        private int numswells;

        private List<SND> swellPool = new List<SND>();
        private SND nextSwell = SND.ASWL_NONE;

        private float timer;
        /// <summary>
        /// -1 is idle, 0 is counting down to the next swell, and 1 is waiting for a swell to
        /// finish.
        /// </summary>
        private int phase = -1;

        private Transform thisTransform;

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(this);
            thisTransform = transform;
        }

        void Update()
        {
            if (phase == 0)
            {
                timer -= GC.dt;
                if (timer <= 0f)
                {
                    if (GetNextSwell())
                    {
                        GC.Instance.AswlPlay(nextSwell, false, true);
                        // The sound object is moved under this object only if it actually started.
                        // Because this object uses DontDestroyOnLoad, a child moved here survives
                        // scene loads with it.
                        if (GC.Instance.aswl.isPlaying(nextSwell))
                        {
                            GC.Instance.aswl.Sounds[nextSwell].transform.SetParent(thisTransform, false);
                        }
                        phase++;
                    }
                    else
                    {
                        // With no swells loaded, the loop stays idle until Activate switches to a
                        // different ambient track or FadeIn is called.
                        phase = -1;
                    }
                }
            }
            else if (phase == 1 && !GC.Instance.aswl.isPlaying(GC.Instance.curaswl))
            {
                timer = TIME;
                phase = 0;
            }
        }

        public void Activate(SND ambient, SND[] swells)
        {
            // Activating the ambient track that is already playing leaves the timer and phase as
            // they are, but the swell set below is still replaced.
            if (ambient != GC.Instance.curamb)
            {
                GC.Instance.AmbFadeOutCurrent(TRANSITIONDUR, true);
                GC.Instance.AmbFadeIn(ambient, true, TRANSITIONDUR, true);
                if (GC.Instance.amb.isPlaying(ambient))
                {
                    GC.Instance.amb.Sounds[ambient].transform.SetParent(thisTransform, false);
                }

                timer = TIME;
                phase = 0;
            }

            // CleanUp runs first, so a null or empty array leaves no swells and the next
            // GetNextSwell returns false.
            CleanUp();
            if (swells != null && swells.Length > 0)
            {
                Swells = new List<SND>(swells);
                numswells = Swells.Count;
            }            
        }

        public void Deactivate()
        {
            GC.Instance.AmbFadeOutCurrent(TRANSITIONDUR, true);
            GC.Instance.AswlFadeOutCurrent(TRANSITIONDUR, true);

            CleanUp();

            phase = -1;
        }

        private void PreparePool()
        {
            swellPool.Clear();

            if (numswells > 0)
            {
                // For example, swells A, B and C give the pool [A, B, C].
                for (int i=0; i<numswells; i++)
                {
                    swellPool.Add(Swells[i]);                    
                }
            }
        }

        private bool GetNextSwell()
        {
            if (numswells > 0)
            {
                if (swellPool.Count == 0)
                {
                    PreparePool();
                }

                // The int overload excludes the maximum, so a pool of 3 yields index 0 to 2.
                // Removing the pick means A, B and C all play before any of them repeats.
                int rand = Random.Range(0, swellPool.Count);
                nextSwell = swellPool[rand];
                swellPool.RemoveAt(rand);
                
                return true;
            }

            return false;
        }

        public void Stop()
        {
            GC.Instance.AmbStop();
            GC.Instance.AswlStop();

            CleanUp();

            phase = -1;
        }

        public void Pause(bool pause)
        {
            if (pause)
            {
                GC.Instance.AmbPause(GC.Instance.curamb, pause, true, false);
                GC.Instance.AswlPause(GC.Instance.curaswl, pause, true, false);
            }
            else
            {
                GC.Instance.AmbPause(GC.Instance.curamb, pause, true, true);
                GC.Instance.AswlPause(GC.Instance.curaswl, pause, true, true);
            }
        }

        public void FadeIn()
        {            
            GC.Instance.AmbFadeIn(GC.Instance.curamb, true, TRANSITIONDUR, true);
            // This restarts the countdown whatever the previous phase was, so swells resume TIME
            // seconds later.
            GC.Instance.AswlFadeIn(GC.Instance.curaswl, false, TRANSITIONDUR, true);
            timer = TIME;
            phase = 0;
        }

        public void FadeOut()
        {
            // Unlike Deactivate, this leaves the swell list in place, so a later FadeIn can
            // continue with the same set.
            if (GC.Instance.curamb != SND.AMB_NONE)
            {
                GC.Instance.amb.FadeOut(GC.Instance.curamb, TRANSITIONDUR, false);
            }

            if (GC.Instance.curaswl != SND.ASWL_NONE)
            {
                GC.Instance.aswl.FadeOut(GC.Instance.curaswl, TRANSITIONDUR, false);
            }

            phase = -1;
        }

        private void CleanUp()
        {
            swellPool.Clear();
            Swells.Clear();
            numswells = 0;
        }
    }
}
