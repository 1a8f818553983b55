/*
 * Owns a set of DKAnimationClip children, looked up by GameObject name, and plays one at a time on
 * two alternating sprite renderers so that a new clip can fade in while the previous one fades
 * out. Play stops the current clip, lowers its renderer's sorting order and fades it, then
 * switches to the other renderer, starts the new clip there, restores the shared sorting order and
 * fades it in. Clips report back through OnClipFinished, which turns isPlaying false.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
namespace Game
{
    public class DKAnimator : MonoBehaviour
    {

        public GameObject goAClips;

        Dictionary<String, DKAnimationClip> Clips = new Dictionary<string, DKAnimationClip>();

        // this is the sprite renderer on which to play clips
        public SpriteRenderer[] srs = new SpriteRenderer[2];
        Fader[] faders = new Fader[2];
        public float TransitionTime = 0.1f;
        int cursrind = 0;
        DKAnimationClip curclip = null;
        public string PlayOnAwake = string.Empty;
        public bool isPlaying
        {
            get
            {
                if (curclip == null)
                {
                    return false;
                }
                else
                {
                    return curclip.isPlaying;
                }
            }
            private set
            {
                if (curclip != null)
                {
                    curclip.isPlaying = value;
                }
            }
        }

        private List<DKAnimationClip> aclips = new List<DKAnimationClip>();
        private int sortingorder = 0;
        void Awake()
        {
            // Inactive children are included, and when two clips share a name the last one found
            // wins.
            goAClips.GetComponentsInChildren<DKAnimationClip>(true, aclips);
            foreach (var aclip in aclips)
            {
                Clips[aclip.name] = aclip;
                aclip.dka = this;
            }
            // cache the faders
            faders[0] = srs[0].GetComponent<Fader>();
            faders[1] = srs[1].GetComponent<Fader>();
        }
        void Start()
        {
            if (!string.IsNullOrEmpty(PlayOnAwake))
            {
                Play(PlayOnAwake);
            }
        }

        public void Play(string clipname, bool flipx = false)
        {
            if (Clips.ContainsKey(clipname))
            {
                // Asking for the current clip does nothing, even after a non-looping clip has
                // finished.
                if (curclip == Clips[clipname])
                {
                    // already playing this clip
                    return;
                }
                if (curclip != null)
                {
                    curclip.Stop();

                    var ocsr = srs[cursrind];
                    // Dropping the outgoing renderer one below the shared order keeps the incoming
                    // renderer on top during the crossfade.
                    ocsr.sortingOrder--;
                    // The outgoing fade is given three quarters of TransitionTime, while the
                    // incoming one below gets the full time.
                    faders[cursrind].Fade(0.60f, 0, TransitionTime * 0.75f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DISABLE);
                }
                cursrind = (cursrind + 1) % 2;
                SRUpdaterForExtAlpha extupdater = srs[cursrind].gameObject.GetComponent<SRUpdaterForExtAlpha>();
                if (extupdater != null)
                {
                    // Any SRUpdaterForExtAlpha left on the incoming renderer is removed at once,
                    // before the clip starts on it.
                    DestroyImmediate(extupdater);
                }

                curclip = Clips[clipname];
                curclip.Play(srs[cursrind], flipx);
                srs[cursrind].sortingOrder = sortingorder;
                faders[cursrind].Fade(0.9f, 1, TransitionTime, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);
            }
            else
            {
                Debug.LogError("No such clip: " + clipname);
            }
        }
        public void EnableSR(bool enable)
        {
            srs[cursrind].enabled = enable;
        }

        public void OnClipFinished(DKAnimationClip clip)
        {
            if (clip == curclip)
            {
                // Reports from any clip other than the current one are ignored.
                isPlaying = false;
            }
        }
        public void SetSortingLayerName(String sln)
        {
            srs[0].sortingLayerName = sln;
            srs[1].sortingLayerName = sln;
        }
        public void SetSortingOrder(int so)
        {
            // Stored so that the next Play can restore this order on the renderer it switches to.
            this.sortingorder = so;
            srs[0].sortingOrder = so;
            srs[1].sortingOrder = so;
        }
    }
}
