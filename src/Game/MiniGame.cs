/*
 * Base class for puzzle mini-games: it holds an ID, a phase counter, and two flags that together
 * show the skip-puzzle button only when the game is both visible and skippable. Subclasses
 * override Solved, ResetMG and SkipMG, and call SaveMGData and LoadMGData from their own save
 * handlers to keep the skip flag across sessions.
 */
using UnityEngine;

namespace Game
{
    public class MiniGame : MonoBehaviour
    {
        public string ID;
        public int phase;
        public bool spactive;
        public bool mgvisible;

        public void SetupID()
        {
            // Names shorter than seven characters make Substring throw.
            ID = gameObject.name.Substring(7); // get rid of Prefab_
        }

        virtual public bool Solved()
        {
            return false;
        }

        virtual public void ResetMG(int arg = -1)
        {
        }

        public void SetVisible(bool vis)
        {
            mgvisible = vis;
            UpdateSP();
        }

        public void ActivateSP()
        {
            spactive = true;
            UpdateSP();
        }

        void UpdateSP()
        {
            // The button appears only when both flags are true; each setter calls this so the two
            // never fall out of step.
            GC.Instance.MF.BtnSkipPuzzle.gameObject.SetActive(mgvisible && spactive);
        }

        virtual public void SkipMG()
        {
        }

        public void SaveMGData(System.Xml.XmlDocument xmldoc)
        {
            string[] attrnames = { "spactive", "mgvisible" };
            string[] attrvalues = { string.Empty, string.Empty };

            System.Xml.XmlElement root = xmldoc.DocumentElement;

            // Only the skip flag is filled in; mgvisible is written with its initial empty value.
            attrvalues[0] = spactive.ToString();
            System.Xml.XmlElement mgdata = fileManager.createXMLElement(xmldoc, "MGData", string.Empty, attrnames, attrvalues);
            root.AppendChild(mgdata);
        }

        public void LoadMGData(System.Xml.XmlDocument xmldoc)
        {
            System.Xml.XmlNodeList mgdatalist = xmldoc.GetElementsByTagName("MGData");
            if (mgdatalist.Count > 0)
            {
                System.Xml.XmlNode ndmgdata = mgdatalist[0];
                // Only the first MGData element is read; parse errors from a missing or
                // non-boolean attribute are not caught here.
                spactive = System.Boolean.Parse(ndmgdata.Attributes["spactive"].Value);
                UpdateSP();
            }
        }
    }
}
