/*
 * Runs a phonograph puzzle. TurnDial steps the pitch through 0–6 with wraparound and animates the
 * dial, and Crank winds the roller and then plays the clip at the dialled pitch. Update is a phase
 * machine. Phase 1 waits and then plays. Phase 2 waits for the clip to end; at pitch 5 it
 * continues through phases 3–7 (glass cracks, glass breaks, Kate is freed, level completes), and
 * at any other pitch it restores the music and unblocks the UI. Phase 10 waits for the dial to
 * stop, then releases the blocks taken by TurnDial. Save and load persist the pitch.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

namespace Game
{

    public class MG_L58_PHONOGRAPH : MiniGame
    {
        public LocImg liCrank;
        public LocImg liDial;
        public LocAnim laSpeaker;

        Rotator rDial;
        Rotator rCrank;
        Roller roller;

        AudioSource Audio;

        float gptimer;

        int pitch;
        int MAXPITCH = 6;
        int NORMALPITCH = 3;
        int REQUIREDPITCH = 5;

        float STARTROT = 60f;
        /// <summary>
        /// Pitch p puts the dial at 60 - 20p degrees: 0 gives 60°, 5 gives -40° and 6 gives -60°.
        /// </summary>
        float DELTAROT = -20f; //-360.deg / 18steps

        private void Awake()
        {
            rDial = liDial.GetComponent<Rotator>();
            rCrank = liCrank.GetComponent<Rotator>();
            roller = GameObject.Find("ROLLER_CRANK").GetComponent<Roller>();
            // Starts the dial at the angle for pitch 0.
            liDial.transform.localEulerAngles = new Vector3(0f, 0f, STARTROT);

            Audio = GetComponent<AudioSource>();
        }

        private void Start()
        {
            Level.Instance.CB_SaveLevel += SaveData;
            Level.Instance.CB_LoadLevel += LoadData;
            // -1 matches no Update branch, so the machine stays idle until Wind, MGSkip or
            // TurnDial sets a phase.
            phase = -1;
        }

        void Update()
        {
            if (phase == 0) { }
            else if (phase == 1)
            {
                gptimer -= GC.dt;
                if (gptimer <= 0f)
                {
                    // Each dial step changes the pitch by 0.2 around 1.0 at step 3. Step 0 gives
                    // 0.4, step 5 gives 1.4 and step 6 gives 1.6.
                    Audio.pitch = 1f + (pitch - NORMALPITCH) * 0.2f;
                    Audio.Play();
                    laSpeaker.Play(0f);
                    phase++;
                }
            }
            else if (phase == 2)
            {
                if(!Audio.isPlaying)
                {
                    laSpeaker.Disable(0f);
                    // Only the required pitch leads on to the glass sequence. Any other pitch
                    // brings back the music that Wind faded out.
                    if(pitch == REQUIREDPITCH)
                    {
                        phase++;
                    }
                    else
                    {
                        GC.Instance.MusicFadeIn(GC.Instance.curmusic, true, 0.5f, false);
                        Actions.BlockUI(false);
                        phase = -1;
                    }
                }
            }
            else if (phase == 3)
            {
                // Phases 4 to 7 each wait on gptimer and then set the next delay: 0.8 s to the
                // crack, 0.9 s to the break, 1 s to freeing Kate and 2 s to completion.
                gptimer = 0.8f;
                phase++;
            }
            else if(phase == 4)
            {
                gptimer -= GC.dt;
                if(gptimer<=0f)
                {
                    GC.Instance.SfxPlay(SND.SFX_L58_GLASSCRACK, false, 1f, true);
                    Actions.FadeInLI("CRACKEDGLASS", 0.5f);
                    gptimer = 0.9f;
                    phase++;
                }
            }
            else if (phase == 5)
            {
                gptimer -= GC.dt;
                if (gptimer <= 0f)
                {
                    Actions.FadeOutLI("CRACKEDGLASS", 0.5f);
                    Actions.FadeOutLI("FRONTGLASS", 0.5f);
                    GC.Instance.SfxPlay(SND.SFX_L58_GLASSBREAK, false, 1f, true);
                    Actions.FadeInLI("BROKENGLASS", 0.5f);
                    gptimer = 1f;
                    phase++;
                }
            }
            else if (phase == 6)
            {
                gptimer -= GC.dt;
                if (gptimer <= 0f)
                {
                    GC.Instance.MusicFadeIn(GC.Instance.curmusic, true, 0.5f, false);
                    Actions.FadeOutLI("KATECAPTIVE", 0.2f);
                    Actions.FadeInLI("KATEFREE", 0.1f);
                    gptimer = 2f;
                    phase++;
                }
            }
            else if (phase == 7)
            {
                gptimer -= GC.dt;
                if (gptimer <= 0f)
                {
                    Actions.BlockUI(false);
                    Level.Instance.LevelCompleted(true);
                    phase = -1;
                }
            }
            else if (phase == 10)
            {
                // Entered from TurnDial; it ends once the dial animation stops.
                if(!rDial.rotating)
                {
                    Level.Instance.DecSaveBlockCnt();
                    Actions.BlockUI(false);
                    phase = -1;
                }
            }
        }

        public void Crank()
        {
            // The UI stays blocked through winding and playback until phase 2 or phase 7 releases
            // it.
            Actions.BlockUI(true);
            Level.Instance.StartCoroutine(Wind());
        }

        IEnumerator Wind()
        {
            roller.Activate();
            while (!roller.completed) yield return null;
            GC.Instance.MusicFadeOutCurrent(0.5f, false);
            roller.Deactivate();
            // Snaps the crank back to 0° over 0.3 s after the roller is done.
            rCrank.RotateTo(0f, 0.3f, Rotator.RotMode.RM_LINEAR);
            while (rCrank.rotating) yield return null;
            Level.Instance.HideActiveZoom();
            gptimer = 0.8f;
            phase = 1;
        }

        public void TurnDial()
        {
            Actions.BlockUI(true);
            Level.Instance.IncSaveBlockCnt();
            int opitch = pitch;
            // Wraps from 6 to 0. The animation takes 0.2 s per step, so the wrap turns the dial
            // from -60° back to 60° over 6 × 0.2 = 1.2 s.
            if (++pitch > MAXPITCH) pitch = 0;
            rDial.Rotate(STARTROT + opitch * DELTAROT, STARTROT + pitch * DELTAROT, Mathf.Abs(pitch - opitch) * 0.2f, Rotator.RotMode.RM_LINEAR);
            GC.Instance.SfxPlay(SND.SFX_L58_MG_USESWITCH, false, 1f, true);
            phase = 10;
        }

        void SetDialRot()
        {
            rDial.SetRotation(STARTROT + pitch * DELTAROT);
        }

        public override void SkipMG()
        {
            Actions.BlockUI(true);
            StartCoroutine(MGSkip());
        }

        IEnumerator MGSkip()
        {
            yield return new WaitForSeconds(0.5f);
            // Turns the dial until the pitch is 5, waiting each time for phase 10 to return the
            // state to -1. Three full crank turns over 2 s then replace the roller, and the same
            // playback phases follow.
            while (pitch != REQUIREDPITCH)
            {
                TurnDial();
                while (phase != -1) yield return null;
                // Reapplied because phase 10 unblocks the UI after each dial turn.
                Actions.BlockUI(true);
                yield return new WaitForSeconds(0.3f);
            }
            GC.Instance.MusicFadeOutCurrent(0.5f, false);
            rCrank.RotateBy(-360 * 3f, 2f, Rotator.RotMode.RM_LINEAR);
            while (rCrank.rotating) yield return null;
            yield return new WaitForSeconds(0.5f);
            Level.Instance.HideActiveZoom();
            gptimer = 0.8f;
            phase = 1;
        }




        public void SaveData(XmlDocument xmldoc)
        {
            SaveMGData(xmldoc);

            string[] attr = new string[1];
            attr[0] = "pitch";

            string[] values = new string[1];
            values[0] = string.Empty;

            XmlElement root = xmldoc.DocumentElement;

            values[0] = pitch.ToString();
            XmlElement eMGPhonographData = fileManager.createXMLElement(xmldoc, "MGPhonographData", string.Empty, attr, values);
            root.AppendChild(eMGPhonographData);
        }

        public void LoadData(XmlDocument xmldoc, bool valid)
        {
            if (valid)
            {
                LoadMGData(xmldoc);

                // Falls back to 0 if the element is missing, then snaps the dial to the matching
                // angle.
                pitch = 0;
                XmlNode eMGPhonographData = xmldoc.GetElementsByTagName("MGPhonographData")[0];
                if (eMGPhonographData != null)
                    pitch = int.Parse(eMGPhonographData.Attributes["pitch"].Value);

                SetDialRot();
            }
        }

    }
}
