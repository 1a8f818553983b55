/*
 * Runs a 4×4 button puzzle in the trapdoor zoom: one template button is cloned into a grid, each
 * press toggles a button and hides its sprite while it is down, and the pressed set is packed into
 * a bitmask. When the mask equals solution, the trapdoor-opening action starts on Level. Presses
 * are refused while the zoom is dark, and SwitchDrapes cycles three drape states that lift the
 * dark. Button states, the drape index and the skip flag are written to XML and read back.
 */
using UnityEngine;

namespace Game
{
    public class MG_L03_TRAPDOOR : MiniGame
    {
        const int BPR = 4; // buttons per row
        const int ROWS = 4;
        const int NUMBUTTONS = 16;
        const float LIGHTBEAMALPHA = 0.57f;

        public Transform AButtons;
        public Clickable clButton00;

        /// <summary>
        /// All three arrays are indexed by button number 0 to 15, counted row by row from the
        /// template button.
        /// </summary>
        private Clickable[] clButtons = new Clickable[16];
        private bool[] btnStates = new bool[16];
        private SpriteRenderer[] srButtons = new SpriteRenderer[16];
        private float gptimer;
        private int solution = 43012;
        /// <summary>
        /// -1 means no drapes shown yet; otherwise 0 to 2.
        /// </summary>
        private int drapesState = -1;

        void Start()
        {
            clButtons[0] = clButton00;
            srButtons[0] = clButton00.gameObject.GetComponent<SpriteRenderer>();
            // Builds 15 clones row by row: row 0 has columns 1 to 3, rows 1 to 3 have columns 0 to
            // 3. For example, button 4 lands at (0, -114) and button 15 at (369, -342) from the
            // template.
            for (int i = 1, j = 0, k=1;; k++, i++)
            {
                clButtons[i] = (Clickable)Instantiate(clButton00, clButton00.transform.localPosition + new Vector3(k * 123, j * -114), Quaternion.identity);
                srButtons[i] = clButtons[i].gameObject.GetComponent<SpriteRenderer>();
                // Parenting with worldPositionStays false makes the instantiate position the local
                // offset under AButtons.
                clButtons[i].transform.SetParent(AButtons, false);
                clButtons[i].name = "Button" + i.ToString("d2");
                if (k == (BPR - 1))
                {
                    k = -1;
                    if (++j == BPR)
                        break; 
                }
            }

            for (int i = 0; i < NUMBUTTONS; i++)
            {
                srButtons[i].enabled = true;
                // A per-iteration copy, so each listener gets its own index and not the final loop
                // value.
                int ao = i;
                clButtons[i].Click.AddListener(() => { KeyClicked(ao); } );
            }

            Level.Instance.CB_SaveLevel += SaveData;
            Level.Instance.CB_LoadLevel += LoadData;
        }

        override public void ResetMG(int arg = -1)
        {
            // Restores every button to unpressed; the drapes are left as they are.
            for (int i = 0; i < NUMBUTTONS; i++)
            {
                srButtons[i].enabled = true;
                btnStates[i] = false;
            }
        }

        public float SwitchDrapes()
        {
            // The first call has nothing to fade out and goes from -1 straight to 0; after that
            // the cycle is 0, 1, 2, 0.
            if (drapesState >= 0)
            {
                Actions.FadeOutLI("DRAPES" + drapesState);
                Level.Instance.Zooms["TRAPDOOR"].DeactivateLI("SHADOW" + drapesState);
            }
            drapesState++;
            if (drapesState == 3)
                drapesState = 0;
            Actions.FadeInLI("DRAPES" + drapesState);
            Level.Instance.Zooms["TRAPDOOR"].ActivateLI("SHADOW" + drapesState);
            // Clearing DARK is what KeyClicked checks before it accepts presses.
            Level.Instance.Zooms["TRAPDOOR"].DeactivateLI("DARK");

            return 0.6f;
        }

        public void KeyClicked(int key)
        {
            if (!GC.Instance.blockUI)
            {
                if (Level.Instance.Zooms["TRAPDOOR"].IsActiveLI("DARK"))
                {
                    Level.Instance.ShowMsg("DARK", "Mortimer", MSGEXP.MSGE_SAD);
                }
                else
                {
                    // Saving is held off while the press is handled; on a miss the counter is
                    // lowered again, and on a match it stays raised while the trapdoor action
                    // runs.
                    Level.Instance.IncSaveBlockCnt();

                    GC.Instance.SfxPlay(SND.SFX_L03_MG_BUTTONPRESS);
                    btnStates[key] = !btnStates[key];
                    if (btnStates[key])
                        srButtons[key].enabled = false;
                    else
                        srButtons[key].enabled = true;
                    // Bit i is set for each pressed button, e.g. buttons 0 and 3 pressed give 1 +
                    // 8 = 9.
                    int s = 0;
                    for (int i = 0; i < NUMBUTTONS; i++)
                    {
                        if (btnStates[i])
                            s |= 1 << i;
                    }

                    if (s == solution)
                    {
                        Actions.BlockUI(true);
                        Level.Instance.StartCoroutine(Actions.SpecialAction_C1_L03_OpenTrapDoor());
                    }
                    else
                        Level.Instance.DecSaveBlockCnt();
                }
            }
        }

        override public void SkipMG()
        {
            Actions.BlockUI(true);
            StartCoroutine(MGSkip());
        }

        System.Collections.IEnumerator MGSkip()
        {
            // Shows every button, then after 0.5 s hides four and plays one press sound before
            // opening the trapdoor; btnStates is left unchanged.
            for (int i = 0; i < NUMBUTTONS; i++)
                srButtons[i].enabled = true;
            yield return new WaitForSeconds(0.5f);
            srButtons[2].enabled = false;
            srButtons[11].enabled = false;
            srButtons[13].enabled = false;
            srButtons[15].enabled = false;
            GC.Instance.SfxPlay(SND.SFX_L03_MG_BUTTONPRESS);
            yield return new WaitForSeconds(0.5f);

            // The save counter is raised here with no matching decrease, as on a solved press.
            Level.Instance.IncSaveBlockCnt();
            Level.Instance.StartCoroutine(Actions.SpecialAction_C1_L03_OpenTrapDoor());
        }

        public void SaveData(System.Xml.XmlDocument xmldoc)
        {
            SaveMGData(xmldoc);

            string[] attrnames = { "ind", "state" };
            string[] attrvalues = { string.Empty, string.Empty };

            System.Xml.XmlElement root = xmldoc.DocumentElement;

            // Holds one child per button with a two-digit index ("00" to "15") and its pressed
            // flag; drapesState is stored as a separate element of the root.
            System.Xml.XmlElement buttons = fileManager.createXMLElement(xmldoc, "MGTrapdoorData");
            for (int i = 0; i < NUMBUTTONS; i++)
            {
                attrvalues[0] = i.ToString("d2");
                attrvalues[1] = btnStates[i].ToString();
                System.Xml.XmlElement button = fileManager.createXMLElement(xmldoc, "button", string.Empty, attrnames, attrvalues);
                buttons.AppendChild(button);
            }

            root.AppendChild(fileManager.createXMLElement(xmldoc, "drapesState", drapesState.ToString()));
            root.AppendChild(buttons);
        }

        #region LoadData
        public void LoadData(System.Xml.XmlDocument xmldoc, bool valid)
        {
            if (valid)
            {
                LoadMGData(xmldoc);

                // Every button element in the document is read, wherever it sits; its index is
                // parsed from the two-digit text, so "07" gives 7.
                System.Xml.XmlNodeList buttons = xmldoc.GetElementsByTagName("button");
                foreach (System.Xml.XmlNode button in buttons)
                {
                    int ind = System.Int32.Parse(button.Attributes["ind"].Value);
                    btnStates[ind] = System.Boolean.Parse(button.Attributes["state"].Value);
                    if (btnStates[ind])
                        srButtons[ind].enabled = false;
                    else
                        srButtons[ind].enabled = true;
                }

                System.Xml.XmlNodeList lds = xmldoc.GetElementsByTagName("drapesState");
                // A save without a drapesState element keeps the current value.
                if (lds.Count > 0)
                    drapesState = System.Int32.Parse(lds[0].InnerText);
            }
        }
        #endregion
    }
}
