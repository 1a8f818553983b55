/*
 * Plays one sprite clip by swapping the sprite on a renderer that it is handed at play time.
 * Timing is kept as three linked values: duration, frames per second and per-frame duration. The
 * Update methods keep them consistent and divide by the frame count, so UpdateNumFrames must run
 * first, which Awake does. Each LateUpdate adds GC.dt to a timer and steps through frames. At the
 * end the clip either loops, or stops and reports to its owning DKAnimator.
 */
using System;
using System.Linq;

using UnityEngine;
namespace Game
{
    public class DKAnimationClip : MonoBehaviour
    {
        // animation sprites and info about them
        [HideInInspector]
        public DKAnimator dka;
        public Sprite[] spFrames = new Sprite[0];
        /// <summary>
        /// Cached frame count, which stays at least one even when spFrames is empty, so the
        /// divisions below stay finite.
        /// </summary>
        private int numframes;
        [SerializeField, HideInInspector]
        private float duration;
        public bool Loop = true;
        [SerializeField, HideInInspector]
        private int sps;

        [HideInInspector]
        public float Duration
        {
            get { return duration; }
            set { UpdateSPSfromDur(value); }
        }
        [HideInInspector]
        public int SPS
        {
            get { return sps; }
            set { UpdateDurfromSPS(value); }
        }
        private float framedur;
        private SpriteRenderer sr;
        private bool toloop = true;

        // we probably need state for play pause
        public bool isPlaying;
        private bool paused;

        // hack to sort out flipping issues
        public bool FlipX;

        private int curframe;
        private float frametimer;

        void Awake()
        {
            UpdateNumFrames();
        }

        void LateUpdate()
        {
            if (isPlaying && !paused)
            {
                frametimer += GC.dt;
                // Several frames can pass in one update: with framedur 0.1 and frametimer 0.25 the
                // loop advances two frames and carries 0.05 into the next update.
                if (frametimer >= framedur)
                {
                    // check if we need to jump to more than next frame
                    while (frametimer >= framedur)
                    {
                        curframe++;
                        if (curframe == numframes)
                        {
                            if (toloop)
                            {
                                curframe = 0;
                            }
                            else
                            {
                                // On reaching the end without looping, curframe is left one past
                                // the last index and the method returns before assigning a sprite,
                                // so the last shown frame stays on screen.
                                isPlaying = false;
                                // notify dka that we've finished
                                dka.OnClipFinished(this);
                                return;
                            }
                        }
                        frametimer -= framedur;
                    }
                    sr.sprite = spFrames[curframe];
                }
            }
        }
        void DoPlay(bool flipx = false)
        {
            if ((duration == 0) || (sps == 0) || (spFrames.Length == 0) || (sr == null))
            {
                Debug.LogError("DKAC " + this.name + "has some zero values or sr==null!");
                return;
            }
            curframe = 0;
            frametimer = 0;
            isPlaying = true;
            paused = false;
            sr.sprite = spFrames[curframe];
            sr.flipX = this.FlipX || flipx;
            GC.Instance.SetExtAlphaMPBOnSR(sr, null);
        }
        // public interface
        public void Play(SpriteRenderer spr, bool flipx = false)
        {
            sr = spr;
            toloop = Loop;
            DoPlay(flipx);
        }
        public void Pause(bool shouldpause)
        {
            paused = shouldpause;
        }
        public void Stop()
        {
            isPlaying = false;
        }
        public void UpdateNumFrames()
        {
            numframes = Mathf.Max(1, spFrames.Length);
            UpdateSPSfromDur(duration);
        }
        public void UpdateSPSfromDur(float dur)
        {
            duration = Mathf.Max(0.01f, dur);
            // Example: 8 frames over 0.5 seconds gives sps 16 and a frame duration of 0.0625; the
            // 0.01 floor keeps the division bounded and sps is truncated to at least 1.
            sps = Mathf.Max(1, (int)(numframes / duration));
            UpdateFrameDur();
        }
        public void UpdateDurfromSPS(int s)
        {
            sps = s;
            if ((duration == 0) || (sps == 0) || (numframes == 0))
            {
                return;
            }
            // Example: 8 frames at sps 10 gives duration 0.8 and frame duration 0.1; a zero value
            // stores sps but leaves duration unchanged.
            duration = (float)numframes / (float)sps;
            UpdateFrameDur();
        }
        public void UpdateFrameDur()
        {
            framedur = duration / numframes;
        }
    }
}
