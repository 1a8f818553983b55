// Mini-game of level 31, diving in the UNDERWATER zoom (found by ID "DIVING"). Its rule is not in
// the source; this class has only what its callers use: Zoom calls ResetMG when the zoom opens,
// Activate once it shows and Deactivate when it closes (Zoom also sets the MG visibility), and
// Level.OnClickedMenu opens the menu when Pause(true) returns true. While active it pauses, and
// it resumes when the main menu closes, as MG_L43_BALLOON does.
using System.Xml;

namespace Game
{
    public class MG_L31_DIVING : MiniGame
    {
        int oldphase = 1000;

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
            oldphase = 1000;
            phase = -1;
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
        }

        public void LoadData(XmlDocument xmldoc, bool valid)
        {
            if (valid)
                LoadMGData(xmldoc);
        }
    }
}
