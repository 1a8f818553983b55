// Mini-game of level 28, the potion table (found by ID "POTION"). Its rule is not in the source:
// Zoom only calls the inherited ResetMG when the POTIONTABLE zoom opens, and the ingredients are
// combined by the level's actions. It keeps the skip-puzzle state with the level save.
using System.Xml;

namespace Game
{
    public class MG_L28_POTION : MiniGame
    {
        private void Start()
        {
            Level.Instance.CB_SaveLevel += SaveData;
            Level.Instance.CB_LoadLevel += LoadData;
            phase = -1;
        }

        public void SaveData(XmlDocument xmldoc)
        {
            SaveMGData(xmldoc);
        }

        public void LoadData(XmlDocument xmldoc, bool valid)
        {
            if (valid)
                LoadMGData(xmldoc);
        }
    }
}
