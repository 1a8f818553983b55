// Mini-game of level 47, the camel race (found by ID "CAMELRACE"). Its rule is not in the source;
// this class has only what its callers use: LocDet starts the training with Activate(true) and the
// race with Activate(false) once trainingpassed, and Level.OnClickedMenu opens the menu when
// Pause(true) returns true. Nothing sets trainingpassed (the training's rule is missing).
using System.Xml;

namespace Game
{
    public class MG_L47_CAMELRACE : MiniGame
    {
        public bool trainingpassed;

        private void Start()
        {
            Level.Instance.CB_SaveLevel += SaveData;
            Level.Instance.CB_LoadLevel += LoadData;
            phase = -1;
        }

        public void Activate(bool training)
        {
            phase = 10;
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
