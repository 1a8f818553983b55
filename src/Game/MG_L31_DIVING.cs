// Mini-game of level 31, diving in the UNDERWATER zoom (found by ID "DIVING"). Its rule is not in
// the source; this class has only what its callers use: Zoom calls ResetMG when the zoom opens,
// Activate once it shows and Deactivate when it closes (Zoom also sets the MG visibility), and
// Level.OnClickedMenu opens the menu when Pause(true) returns true.
using System.Xml;

namespace Game
{
    public class MG_L31_DIVING : MiniGame
    {
        private void Start()
        {
            Level.Instance.CB_SaveLevel += SaveData;
            Level.Instance.CB_LoadLevel += LoadData;
            phase = -1;
        }

        public void Activate()
        {
            phase = 10;
        }

        public void Deactivate()
        {
            phase = -1;
        }

        public bool Pause(bool pause)
        {
            return true;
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
