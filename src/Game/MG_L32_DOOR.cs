/*
 * Runs a lever-and-bars puzzle in which each of four levers toggles a fixed set of bars between
 * two positions, and the puzzle is solved when every bar is in state 0. A lever click flips its
 * bars at once. Update then moves the lever down, pauses, moves it back and checks for completion
 * or saves, through phases 20–22. The barstate array is both the saved data and the column index
 * into BARPOS, so UpdateBars or FlipBar must run after any change to it. Start hooks the level's
 * save and load callbacks. On load the game resets, restores the bar states and decides again
 * whether the lever colliders are enabled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

// mini game for L32_DOOR: levers on the door move the bars

namespace Game
{
    // class handling door levers mini game behaviour
    public class MG_L32_DOOR : MiniGame
    {
        const int NUMLEVERS = 4;
        const int NUMBARS = 4;
        /// <summary>
        /// FLIPDUR is used for both the bar slide and the lever's downward rotation, so both finish
        /// at the same time.
        /// </summary>
        const float FLIPDUR = 0.8f;
        const float ROTANGLE = 27f;

        // parent zoom object
        public Zoom z;

        // colliders for the 4 levers
        public Collider2D[] c2dLever;

        // rotated for levers movement
        public Rotator[] rLever;

        // movers arr fro bars
        public Mover[] mBar;

        /// <summary>
        /// Countdown in seconds for the short pause between the lever reaching its lowest point and
        /// starting back up.
        /// </summary>
        float gptimer;

        /// <summary>
        /// Row n lists the bar indices that lever n toggles. Toggling is XOR, so the order of pulls
        /// doesn't matter, only how many times each lever is pulled (odd or even).
        /// </summary>
        int[][] OPERATION = new int[][]
        {
            new int[] {0, 2 },
            new int[] {1, 2, 3},
            new int[] {2, 3},
            new int[] { 1, 2 },
        };

        /// <summary>
        /// Traced from the reset state [1,1,1,1]: lever 0 gives [0,1,0,1], lever 1 gives [0,0,1,0],
        /// lever 2 gives [0,0,0,1], lever 1 gives [0,1,1,0] and lever 3 gives [0,0,0,0].
        /// </summary>
        int[] sol = new int[] {0, 1, 2, 1, 3};

        /// <summary>
        /// Holds 0 or 1 per bar. The value 1 is the reset state and all zeros is the winning state.
        /// </summary>
        int[] barstate = new int[4];

        /// <summary>
        /// Index of the lever being animated. OnClickLever sets it and phases 20–22 read it, so
        /// those phases must be entered only after a click.
        /// </summary>
        int actlever = -1;
        
        private void Start()
        {
            Level.Instance.CB_SaveLevel += new Level.DelegateSaveLevel(SaveData);
            Level.Instance.CB_LoadLevel += new Level.DelegateLoadLevel(LoadData);
        }

        private void Update()
        {
            switch (phase)
            {
                case 0:
                    break;
                case 10:
                    break;
                // Wait until the downward rotation started in OnClickLever has finished.
                case 20:
                    // wait for the end of rotation
                    if (!rLever[actlever].rotating)
                    {
                        gptimer = 0.1f;
                        phase++;
                    }
                    break;
                // After the 0.1 s pause, rotate by +ROTANGLE to undo the earlier -ROTANGLE, which
                // returns the lever to its rest angle.
                case 21:
                    gptimer -= GC.dt;
                    if (gptimer <= 0f)
                    {
                        rLever[actlever].RotateBy(ROTANGLE, 0.4f, Rotator.RotMode.RM_LINEAR);
                        phase++;
                    }
                    break;
                case 22:
                    if (!rLever[actlever].rotating)
                    {
                        // check for ending condition

                        bool alloff = true;
                        for (int i = 0; i < NUMBARS; i++)
                        {
                            if (barstate[i] != 0)
                            {
                                alloff = false;
                                break;
                            }
                        }

                        // The success action is started on Level rather than on this component.
                        // Only the other branch unblocks the UI.
                        if (alloff)
                        {
                            // done, game completed

                            Level.Instance.StartCoroutine(Actions.SpecialAction_C4_L02_OPENDOOR());

                            phase = 0;
                        }
                        else
                        {
                            // The puzzle is not solved yet, so ask for a save of the new bar
                            // states and give input back to the player.
                            Level.Instance.dosave = true;
                            Actions.BlockUI(false);
                            phase = 0;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Puts every bar in state 1 and snaps the bars there with no animation.
        /// </summary>
        public override void ResetMG(int b = -1)
        {
            for(int i = 0; i < NUMBARS; i++)
            {
                barstate[i] = 1;
            }

            UpdateBars();
        }

        public void UpdateBars()
        {
            for(int i = 0; i < NUMBARS; i++)
            {
                // Sets the position instantly, whereas FlipBar animates the move.
                mBar[i].transform.localPosition = BARPOS[i, barstate[i]];
            }
        }

        /// <summary>
        /// Rows are bars and columns are states 0 and 1. Bars 0 and 3 move horizontally and bars 1
        /// and 2 move vertically between their two points.
        /// </summary>
        private static Vector3[,] BARPOS = new Vector3[4, 2]
        {
            {new Vector3(175f, -55f), new Vector3(63f, -55f)},
            {new Vector3(52f, -169f), new Vector3(52f, -66f)},
            {new Vector3(52f, -169f), new Vector3(52f, -66f)},
            {new Vector3(175f, -55f), new Vector3(63f, -55f)}
        };

        void FlipBar(int b)
        {
            // XOR with 1 toggles the state between 0 and 1.
            barstate[b] ^= 1;
            mBar[b].MoveTo(BARPOS[b, barstate[b]], FLIPDUR, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_STOP, 0f, true);
        }

        /// <summary>
        /// Enables all four lever colliders only when LEVER0 to LEVER3 are all active in zoom z.
        /// The first inactive one ends the scan and leaves all four disabled.
        /// </summary>
        public bool CheckForActivation()
        {
            bool allactive = true;

            // activate suborn lever colliders
            for (int i = 0; i < NUMLEVERS; i++)
            {
                if (!z.IsActiveLI("LEVER" + i.ToString()))
                {
                    allactive = false;
                    break;
                }
            }
            for (int i = 0; i < NUMLEVERS; i++)
            {
                if (allactive)
                    c2dLever[i].enabled = true;
                else
                    c2dLever[i].enabled = false;
            }

            return allactive;
        }

        public void OnClickLever(int lind)
        {
            // Clicks are ignored while the UI is blocked, which also keeps a second click from
            // changing actlever during an animation.
            if (!GC.Instance.blockUI)
            {
                Actions.BlockUI(true);

                actlever = lind;
                // rotate lever

                rLever[lind].RotateBy(-ROTANGLE, FLIPDUR, Rotator.RotMode.RM_EXP);

                // flip bars

                for (int i = 0; i < OPERATION[lind].Length; i++)
                {
                    FlipBar(OPERATION[lind][i]);
                }

                GC.Instance.SfxPlay(SND.SFX_L32_MG_MOVELEVER);


                phase = 20;
            }
        }

        public override void SkipMG()
        {
            Actions.BlockUI(true);
            ResetMG();

            StartCoroutine(MGSkip());
        }

        IEnumerator MGSkip()
        {
            yield return new WaitForSeconds(0.3f);

            int ci = 0;
            while(ci < sol.Length)
            {
                yield return new WaitForSeconds(0.5f);
                // OnClickLever ignores clicks while the UI is blocked, so the UI is unblocked just
                // for the scripted click. The loop waits for phase to return to 0 and then blocks
                // again. The last click ends in phase 22's success branch.
                Actions.BlockUI(false);

                OnClickLever(sol[ci++]);
                while (phase != 0)
                    yield return null;
                Actions.BlockUI(true);
            }
        }

        public void SaveData(XmlDocument xmldoc)
        {
            // save base class data
            SaveMGData(xmldoc);


            string[] attname = new string[] { "ind", "state"};
            string[] attvalue = new string[] { string.Empty, string.Empty};

            XmlElement parent = xmldoc.DocumentElement;

            // Writes one MGDoorData element with a "bar" child per bar, holding the attributes ind
            // and state.
            XmlElement gameelement = fileManager.createXMLElement(xmldoc, "MGDoorData", string.Empty, null, null);

            // save bars state

            for (int i = 0; i < NUMBARS; i++)
            {

                attvalue[0] = i.ToString();
                attvalue[1] = barstate[i].ToString();

                XmlElement el = fileManager.createXMLElement(xmldoc, "bar", string.Empty,
                    attname, attvalue);

                gameelement.AppendChild(el);
            }

            parent.AppendChild(gameelement);
        }

        public void LoadData(XmlDocument xmldoc, bool valid)
        {
            // Resetting first means an invalid save leaves every bar in state 1.
            ResetMG();

            if (valid)
            {
                LoadMGData(xmldoc);

                // seek for data

                XmlNodeList objectNodes;
                // GetElementsByTagName searches the whole document. A missing attribute, a
                // non-numeric value or an ind outside 0–3 throws.
                objectNodes = xmldoc.GetElementsByTagName("bar");

                foreach (XmlNode objectNode in objectNodes)
                {
                    int ind = int.Parse(objectNode.Attributes["ind"].Value);

                    barstate[ind] = int.Parse(objectNode.Attributes["state"].Value);
                }

                UpdateBars();
            }


            // Runs whether or not the save was valid, so the collider state always follows the
            // zoom's lever items.
            CheckForActivation(); // do we enable/disable the levers ..
        }
    }
}
