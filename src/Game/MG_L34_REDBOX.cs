/*
 * Runs a three-digit keypad on the red box, along with the crate-lifting animation that uncovers
 * the paper the keypad depends on. KeyClicked adds digits to the display once PAPERONBOX is active
 * and compares them with CODE when the display is full. A match starts the completion action. A
 * mismatch drives Update through phases 10–12, which clear the display and briefly show the error
 * text. LiftCrate ties the chain and crate positions to a Roller's progress, then slides the paper
 * into place and activates the paper item. On load, if HANDLEPLACE is no longer active, the chains
 * and crate are moved straight to their lifted positions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

// mini game for L34_REDBOX: code keypad on the red box

namespace Game
{
    // class handling red box code mini game behaviour
    public class MG_L34_REDBOX : MiniGame
    {
        /// <summary>
        /// Shows the digits typed so far. Its length decides when a guess is checked.
        /// </summary>
        public TMPro.TextMeshPro tmptDisplay;

        // error text
        public TMPro.TextMeshPro tmptError;

        /// <summary>
        /// Countdown in seconds for the error sequence in phases 11 and 12.
        /// </summary>
        float gptimer;

        const string CODE = "042";

        /// <summary>
        /// Distance each chain piece and the crate travel when fully lifted. LiftCrate and LoadData
        /// must use the same offsets.
        /// </summary>
        const float CHAINPATHLEN = 100;

        /// <summary>
        /// Time the completed wrong code stays visible before it is cleared.
        /// </summary>
        const float SHOWDIGITDUR = 0.5f;

        private void Start()
        {
            Level.Instance.CB_SaveLevel += new Level.DelegateSaveLevel(SaveData);
            Level.Instance.CB_LoadLevel += new Level.DelegateLoadLevel(LoadData);

            // Update has no case for -1, so the component stays idle until a wrong code sets phase
            // 10.
            phase = -1;
        }

        private void Update()
        {
            switch (phase)
            {
                case 10:
                    // bad code
                    Actions.BlockUI(true);
                    // The display still shows the full wrong code. Further keys do nothing until
                    // phase 11 clears it, because its length equals CODE.Length.
                    gptimer = SHOWDIGITDUR;
                    phase++;
                    break;
                case 11:
                    gptimer -= GC.dt;

                    if (gptimer <= 0f)
                    {
                        tmptDisplay.text = string.Empty;
                        tmptError.gameObject.SetActive(true);
                        gptimer = 2f;
                        phase++;
                    }
                    break;
                case 12:
                    gptimer -= GC.dt;

                    if (gptimer <= 0f)
                    {
                        tmptError.gameObject.SetActive(false);
                        Actions.BlockUI(false);
                        // Back to idle, with an empty display that is ready for a new guess.
                        phase = -1;
                    }
                    break;
            }
        }

        // initial reset game ignore LevelItem's active state
        public override void ResetMG(int b = -1)
        {
            tmptDisplay.text = string.Empty;

        }

        public void KeyClicked(int key)
        {
            // The keypad works only after the paper has been moved onto the box by LiftCrate.
            if (!Level.Instance.IsActiveLI("PAPERONBOX"))
            {
                Level.Instance.ShowMsg("NOCLUE", "Kate", MSGEXP.MSGE_THINK);
                return;
            }


            if (tmptDisplay.text.Length < CODE.Length)
            {
                tmptDisplay.text += key.ToString();

                GC.Instance.SfxPlay(SND.SFX_L02_MG_KEYPRESS);

                if (tmptDisplay.text.Length == CODE.Length)
                {
                    if (tmptDisplay.text == CODE)
                    {
                        // cheer
                        Level.Instance.StartCoroutine(Actions.SpecialAction_C4_L04_Completed());

                        phase = -1;
                    }
                    else
                    {
                        // Runs the level's ActivateSP call, then sets phase 10 so Update starts
                        // the error sequence on the next frame.
                        Level.Instance.ActivateSP();
                        phase = 10;
                    }
                }
            }
        }

        // run the animation of lifting the crate by rotating the handle
        public IEnumerator LiftCrate()
        {
            // diable auto saving
            Level.Instance.IncSaveBlockCnt();
            Actions.BlockUI(true);

            // lift the crate

            Actions.DeactivateLD("HANDLEPLACE");


            // zoom out 
            Level.Instance.ZoomOut();

            Transform tChainLeft = Level.Instance.FindSI("CHAIN_LEFT0").transform;
            Transform tChainTop = Level.Instance.FindSI("CHAIN_TOP0").transform;
            Transform tChainRight = Level.Instance.FindSI("CHAIN_RIGHT0").transform;
            Transform tCrate = Level.Instance.FindLI("LIFTINGCRATE").transform;


            // Starting positions are captured so each frame sets an absolute position from the
            // origin instead of adding offsets up over time.
            Vector3 vChainLeftOrg = tChainLeft.transform.localPosition;
            Vector3 vChainTopOrg = tChainTop.transform.localPosition;
            Vector3 vChainRightOrg = tChainRight.transform.localPosition;
            Vector3 vCrateOrg = tCrate.transform.localPosition;

            Vector3 vChainLeftOffset = new Vector3(0f, CHAINPATHLEN);
            Vector3 vChainTopOffset = new Vector3(CHAINPATHLEN, 0f);
            Vector3 vChainRightOffset = new Vector3(0f, -CHAINPATHLEN);

            // start roller

            Roller roller = GameObject.Find("ROLLER_HANDLE").GetComponent<Roller>();
            roller.SetCW();
            roller.trTarget.GetComponent<Collider2D>().enabled = true;
            roller.Activate();

            while (!roller.completed)
            {
                yield return null;

                // Progress is the roll amount divided by REQUIREDROLLS full turns of 2π. For
                // example, with REQUIREDROLLS 3 and curroll 3π, t is 0.5 and the left chain and
                // crate are 50 units up.
                float t = roller.curroll / (roller.REQUIREDROLLS * 2f * 3.1415927f);

                tChainLeft.transform.localPosition = vChainLeftOrg + vChainLeftOffset * t;
                tChainTop.transform.localPosition = vChainTopOrg + vChainTopOffset * t;
                tChainRight.transform.localPosition = vChainRightOrg + vChainRightOffset * t;
                // The crate uses the left chain's offset, so it rises exactly with the left chain.
                tCrate.transform.localPosition = vCrateOrg + vChainLeftOffset * t;
            }

            roller.Deactivate();


            // yay crate is lifted ,show paper

            yield return new WaitForSeconds(0.8f);

            LocImg liPaper = Level.Instance.FindLI("PAPERUNDERCRATE");
            Mover mPaper = liPaper.GetComponent<Mover>();

            // Raises the paper's sorting order so it draws on top while moving out from under the
            // crate.
            liPaper.sr.sortingOrder = 5;

            mPaper.MoveTo(Level.Instance.FindLI("PAPERONBOX").transform.localPosition,
                1.5f, Mover.MoveMode.MM_SMOOTHSTEP);

            while (mPaper.moving)
                yield return null;

            Actions.FadeOutLI("PAPERUNDERCRATE");
            Actions.FadeInLI("PAPERONBOX");

            // Activates the paper item in the REDBOX zoom.
            Level.Instance.Zooms["REDBOX"].ActivateLI("MG_L34_PAPER");

            // crate is moved

            Actions.DeactivateLD("HANDLEPLACE");
            Actions.DeactivateLD("PAPER");

            // Holds the UI block until the paper item under the crate is no longer active.
            while (Level.Instance.IsActiveLI("PAPERUNDERCRATE"))
                yield return null;

            Actions.BlockUI(false);

            Level.Instance.DecSaveBlockCnt();
        }

        public override void SkipMG()
        {
            Actions.BlockUI(true);
            StartCoroutine(MGSkip());
        }

        IEnumerator MGSkip()
        {
            // Fills the first two characters of CODE, then clicks key 2, which completes the guess
            // only if CODE ends in "2".
            tmptDisplay.text = CODE.Substring(0, 2);
            yield return new WaitForSeconds(0.5f);

            KeyClicked(2);
        }


        public void SaveData(XmlDocument xmldoc)
        {
            // Only the base mini-game data is saved. The displayed digits are not kept.
            SaveMGData(xmldoc);
        }

        public void LoadData(XmlDocument xmldoc, bool valid)
        {
            ResetMG();

            if (valid)
            {
                LoadMGData(xmldoc);


            }

            // If the handle place is no longer active, the crate was lifted in an earlier session,
            // so the lifted offsets are added to the scene's starting positions, which is the same
            // pose LiftCrate reaches at t = 1.
            if (!Level.Instance.IsActiveLD("HANDLEPLACE"))
            {
                Level.Instance.FindSI("CHAIN_LEFT0").transform.localPosition += new Vector3(0f, CHAINPATHLEN);
                Level.Instance.FindSI("CHAIN_TOP0").transform.localPosition += new Vector3(CHAINPATHLEN, 0f);
                Level.Instance.FindSI("CHAIN_RIGHT0").transform.localPosition += new Vector3(0f, -CHAINPATHLEN);
                Level.Instance.FindLI("LIFTINGCRATE").transform.localPosition += new Vector3(0f, CHAINPATHLEN);
            }
        }
    }
}
