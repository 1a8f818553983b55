/*
 * Runs a six-digit keypad puzzle: digits are accepted only once a painting zoom shows its
 * blacklight, and a full entry is compared with CODE. KeyClicked sets phase 0 for a match or 10
 * for a miss, and Update then steps through a timed sequence with the UI blocked. Success shows a
 * green light, leaves the zoom, opens the office door and completes the level; failure flashes a
 * red light and clears the display. Only the base mini-game data is saved.
 */
using UnityEngine;
using TMPro;

namespace Game
{
    public class MG_L02_KEYPAD : MiniGame
    {
        public TextMeshPro tmptDisplay;
        private float gptimer;
        private string CODE = "817340";

        void Start()
        {
            Level.Instance.CB_SaveLevel += SaveData;
            Level.Instance.CB_LoadLevel += LoadData;

            // Sets the idle state regardless of the serialized value; Update does nothing until a
            // phase is set.
            phase = -1;
        }

        void Update()
        {
            // Success timing: 0.5 s, then the green light, 1.5 s, zoom out, 1 s, door fade with
            // sound, 3.2 s, then unblock, so the level completes 6.2 s after the last digit.
            if (phase == 0)
            {
                Actions.BlockUI(true);
                gptimer = 0.5f;
                phase++;
            }
            else if (phase == 1)
            {
                gptimer -= GC.dt;
                if (gptimer <= 0)
                {
                    Zoom zoom = Level.Instance.Zooms["KEYPAD"];
                    zoom.ActivateLI("GREENLIGHT");
                    gptimer = 1.5f;
                    phase++;
                }
            }
            else if (phase == 2)
            {
                gptimer -= GC.dt;
                if (gptimer <= 0)
                {
                    Level.Instance.HideActiveZoom();
                    Level.Instance.ZoomOut();
                    gptimer = 1f;
                    phase++;
                }
            }
            else if (phase == 3)
            {
                gptimer -= GC.dt;
                if (gptimer <= 0)
                {
                    Actions.FadeOutLI("OFFICEDOOR", 2f);
                    GC.Instance.SfxPlay(SND.SFX_L02_OPENDOOR);
                    gptimer = 3.2f;
                    phase++;
                }
            }
            else if (phase == 4)
            {
                gptimer -= GC.dt;
                if (gptimer <= 0)
                {
                    Actions.BlockUI(false);
                    Level.Instance.LevelCompleted(true);
                    phase = -1;
                }
            }
            else if (phase == 10)
            {
                // Failure timing: 0.5 s, then the red light and a warning sound, and 2 s later the
                // light goes off and entry is allowed again.
                Actions.BlockUI(true);
                gptimer = 0.5f;
                phase++;
            }
            else if (phase == 11)
            {
                gptimer -= GC.dt;
                if (gptimer <= 0)
                {
                    Zoom zoom = Level.Instance.Zooms["KEYPAD"];
                    zoom.ActivateLI("REDLIGHT");
                    GC.Instance.SfxPlay(SND.SFX_WRONGUSE);
                    gptimer = 2f;
                    phase++;
                }
            }
            else if (phase == 12)
            {
                gptimer -= GC.dt;
                if (gptimer <= 0)
                {
                    Zoom zoom = Level.Instance.Zooms["KEYPAD"];
                    zoom.DeactivateLI("REDLIGHT");
                    tmptDisplay.text = string.Empty;
                    Actions.BlockUI(false);
                    phase = -1;
                }
            }
        }

        public void KeyClicked(int key)
        {
            bool paintingsolved = false;
            // Any one of PAINTING1 to PAINTING3 showing BLACKLIGHT unlocks input.
            for (int i = 1; i <= 3; i++)
            {
                Zoom zz = Level.Instance.Zooms["PAINTING" + i];
                if (zz.IsActiveLI("BLACKLIGHT"))
                {
                    paintingsolved = true;
                    break;
                }
            }
            if (paintingsolved)
            {
                // A full display ignores further presses, so keys tapped during either sequence
                // are dropped until the display is cleared or the level ends.
                if (tmptDisplay.text.Length < 6)
                {
                    tmptDisplay.text += key.ToString();
                    GC.Instance.SfxPlay(SND.SFX_L02_MG_KEYPRESS);
                    if (tmptDisplay.text.Length == 6)
                    {
                        // Exact string match, e.g. 817340 entered digit by digit triggers success
                        // and any other six digits trigger failure.
                        if (tmptDisplay.text == CODE)
                            phase = 0;
                        else
                            phase = 10;
                    }
                }
            }
            else
            {
                Level.Instance.ShowMsg("NOCLUE", "Mortimer", MSGEXP.MSGE_SAD);
            }
        }

        override public void SkipMG()
        {
            Actions.BlockUI(true);
            StartCoroutine(MGSkip());
        }

        System.Collections.IEnumerator MGSkip()
        {
            // The code is shown, then after 0.5 s the normal success sequence runs; the UI is
            // already blocked when phase 0 blocks it again.
            tmptDisplay.text = CODE;
            yield return new WaitForSeconds(0.5f);
            phase = 0;
        }

        public void SaveData(System.Xml.XmlDocument xmldoc)
        {
            SaveMGData(xmldoc);
        }

        #region LoadData
        public void LoadData(System.Xml.XmlDocument xmldoc, bool valid)
        {
            // An invalid load leaves the skip flag at its current value.
            if (valid)
                LoadMGData(xmldoc);
        }
        #endregion
    }
}
