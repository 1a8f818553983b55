/*
 * Runs a nine-switch puzzle. Each click toggles a switch's sprite and light, and the puzzle is
 * solved when the switches that are on, packed as a bitmask, equal the target. A click is refused
 * with a message while the plane zoom shows PAGE1. Each accepted click takes a save block, which
 * is released at once unless the puzzle is solved; in that case MGSolved hides the zooms and then
 * releases it. Start registers the save and load callbacks that persist the switch states.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

namespace Game
{
    public class MG_L54_ENGINE : MiniGame
    {
        /// <summary>
        /// Switches per row. Start uses it with ROWS to walk a 3×3 grid.
        /// </summary>
        const int SPR = 3;

        public Sprite spSwitchOn;
        public Sprite spSwitchOff;

        public Clickable[] clSwitches = new Clickable[9];
        public SpriteRenderer[] srLights = new SpriteRenderer[9];

        /// <summary>
        /// sol lists the same switches as bit positions: bits 2, 4, 6 and 7 give 4+16+64+128 = 212.
        /// The two must be changed together.
        /// </summary>
        int solution = 212;//0b011010100;
        int[] sol = new int[4] { 2, 4, 6, 7 };

        const int ROWS = 3;
        const int NUMSWITCHES = 9;

        bool[] swStates = new bool[9];
        SpriteRenderer[] srSwitches = new SpriteRenderer[9];

        void Start()
        {
            int ind = 0;
            int ri = 0, ci = 0;
            // Visits 3 rows × 3 columns, covering indices 0–8. It caches each SpriteRenderer and
            // renames the switches Switch00 to Switch08.
            do
            {
                srSwitches[ind] = clSwitches[ind].gameObject.GetComponent<SpriteRenderer>();
                clSwitches[ind].name = "Switch" + ind.ToString("d2");
                ind++;
                ++ci; if (ci == SPR) { ci = 0; ++ri; }
            } while (ri < ROWS);

            for (int i = 0; i < 9; i++)
            {
                srSwitches[i].sprite = spSwitchOff;
                srLights[i].enabled = false;
            }

            Level.Instance.CB_SaveLevel += SaveData;
            Level.Instance.CB_LoadLevel += LoadData;
        }

        void Update()
        {

        }

        public void SwitchClicked(int sw)
        {
            // Entry point for player clicks. The skip coroutine calls ClickSwitch directly so that
            // it still works while the UI is blocked.
            if (GC.Instance.blockUI) return;

            ClickSwitch(sw);
        }

        public void ClickSwitch(int sw)
        {
            if (Level.Instance.Zooms["PLANE"].IsActiveLI("PAGE1"))
            {
                Level.Instance.ShowMsg("MGENGINE", "Mortimer", MSGEXP.MSGE_THINK);
                return;
            }

            // Held until this click is known not to solve the puzzle, or until MGSolved finishes.
            Level.Instance.IncSaveBlockCnt();
            GC.Instance.SfxPlay(SND.SFX_L54_MG_SWITCHES, false, 1f, true);

            swStates[sw] = !swStates[sw];
            if (swStates[sw]) { srSwitches[sw].sprite = spSwitchOn; srLights[sw].enabled = true; }
            else { srSwitches[sw].sprite = spSwitchOff; srLights[sw].enabled = false; }

            if (Solved())
            {
                Actions.BlockUI(true);
                Level.Instance.StartCoroutine(MGSolved());
            }
            else
                Level.Instance.DecSaveBlockCnt();
        }

        public override bool Solved()
        {
            // Bit i is set for each switch i that is on. For example, with only switches 2 and 4
            // on, chk is 4+16 = 20, not 212.
            int chk = 0;
            for (int i = 0; i < 9; i++)
                if (swStates[i])
                    chk |= (1 << i);
            return (chk == solution);
        }

        IEnumerator MGSolved()
        {
            //wait a bit
            yield return new WaitForSeconds(1f);

            //hide mg and level maps
            Level.Instance.HideActiveZoom();
            Actions.DeactivateLD("ZENGINE");
            Actions.DeactivateLD("ZPLANE");
            yield return new WaitForSeconds(0.5f);

            Level.Instance.DecSaveBlockCnt();
            Actions.BlockUI(false);
        }

        public override void SkipMG()
        {
            Actions.BlockUI(true);
            StartCoroutine(MGSkip());
        }

        IEnumerator MGSkip()
        {
            yield return new WaitForSeconds(0.5f);
            // First turns off every switch that is on, giving a known all-off start. Clicking the
            // sol switches then reaches 212, and the last click starts MGSolved.
            for (int i = 0; i < 9; i++)
            {
                if(swStates[i]) 
                {
                    ClickSwitch(i);
                    yield return new WaitForSeconds(0.5f);
                }
            }
            int ci = 0;
            while(ci<sol.Length)
            {
                ClickSwitch(sol[ci++]);
                yield return new WaitForSeconds(0.5f);
            }
        }


        public void SaveData(XmlDocument xmldoc)
        {
            SaveMGData(xmldoc);

            string[] attr = new string[2];
            attr[0] = "ind";
            attr[1] = "state";

            string[] values = new string[2];
            values[0] = string.Empty; values[1] = string.Empty;

            XmlElement root = xmldoc.DocumentElement;

            // Writes one switch element per index with ind and state; the state is stored as bool
            // text ("True" or "False").
            XmlElement eMGEngineData = fileManager.createXMLElement(xmldoc, "MGEngineData");
            for(int i = 0; i < 9; i++)
            {
                values[0] = i.ToString(); values[1] = swStates[i].ToString();
                XmlElement eswitch = fileManager.createXMLElement(xmldoc, "switch", string.Empty, attr, values);
                eMGEngineData.AppendChild(eswitch);
            }

            root.AppendChild(eMGEngineData);
        }

        public void LoadData(XmlDocument xmldoc, bool valid)
        {
            if (valid)
            {
                LoadMGData(xmldoc);

                // Matches every switch element in the whole document by tag. bool.Parse reads back
                // the text that SaveData wrote.
                XmlNodeList eswitches = xmldoc.GetElementsByTagName("switch");
                foreach(XmlNode xn in eswitches)
                {
                    int ind = int.Parse(xn.Attributes["ind"].Value);
                    swStates[ind] = bool.Parse(xn.Attributes["state"].Value);
                    if (swStates[ind]) { srSwitches[ind].sprite = spSwitchOn; srLights[ind].enabled = true; }
                    else { srSwitches[ind].sprite = spSwitchOff; srLights[ind].enabled = false; }
                }
            }
        }
    }
}
