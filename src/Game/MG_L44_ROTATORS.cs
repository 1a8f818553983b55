// Mini-game of level 44, the rotators behind the mechanism door (found by ID "ROTATORS"). Its rule
// is not in the source: Actions.C4_L10-C5_L09.cs only calls the inherited ResetMG(-1) once the four heads are
// placed and the door opens, and skipping it opens the temple door. It keeps the skip-puzzle state
// with the level save.
using System.Xml;

namespace Game
{
    public class MG_L44_ROTATORS : MiniGame
    {
        private void Start()
        {
            Level.Instance.CB_SaveLevel += SaveData;
            Level.Instance.CB_LoadLevel += LoadData;
            phase = -1;
        }

        // skipping does what solving the rotators does: it opens the temple door
        public override void SkipMG()
        {
            Level.Instance.StartCoroutine(Actions.SpecialAction_C5_L04_OpenTempleDoor());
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
