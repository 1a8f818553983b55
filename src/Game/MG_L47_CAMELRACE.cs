// Mini-game of level 47, the camel race (found by ID "CAMELRACE"). Its rule is not in the source;
// this class has only what its callers use: LocDet starts the training with Activate(true) and the
// race with Activate(false) once trainingpassed, and Level.OnClickedMenu opens the menu when
// Pause(true) returns true. Nothing here sets trainingpassed (the training's rule is missing); it is
// kept with the level save. While active it pauses, and it resumes when the main menu closes, as
// MG_L43_BALLOON does.
using System.Xml;

namespace Game
{
    public class MG_L47_CAMELRACE : MiniGame
    {
        public bool trainingpassed;

        bool training;
        int oldphase = 1000;

        private void Start()
        {
            Level.Instance.CB_SaveLevel += SaveData;
            Level.Instance.CB_LoadLevel += LoadData;
            phase = -1;
        }

        public void Activate(bool training)
        {
            this.training = training;
            phase = 10;
        }

        public bool Pause(bool pause)
        {
            if (pause)
            {
                if (phase == 10)
                { // pause
                    oldphase = phase;
                    phase = 1000;
                }
                return true;
            }
            else
            {
                if (oldphase == 10)
                { // unpause
                    phase = oldphase;
                    oldphase = 1000;
                }
                return true;
            }
        }

        void OnMMClosed()
        {
            if (phase == 1000)
            {
                Pause(false);
            }
        }

        void OnEnable()
        {
            GC.Instance.cvsmgrMainMenu.CB_OnCloseMainMenu += OnMMClosed;
        }

        void OnDisable()
        {
            GC.Instance.cvsmgrMainMenu.CB_OnCloseMainMenu -= OnMMClosed;
        }

        public void SaveData(XmlDocument xmldoc)
        {
            SaveMGData(xmldoc);

            string[] attrid = { "trainingpassed" };
            string[] valType = { trainingpassed.ToString() };

            XmlElement root = xmldoc.DocumentElement;
            XmlElement metadata = fileManager.createXMLElement(xmldoc, "MGCamelRaceData", string.Empty, attrid, valType);
            root.AppendChild(metadata);
        }

        public void LoadData(XmlDocument xmldoc, bool valid)
        {
            trainingpassed = false;

            if (valid)
            {
                LoadMGData(xmldoc);

                XmlNode node = xmldoc.GetElementsByTagName("MGCamelRaceData")[0];
                if (node != null)
                    trainingpassed = bool.Parse(node.Attributes["trainingpassed"].Value);
            }
        }
    }
}
