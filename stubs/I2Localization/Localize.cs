// Stand-in for I2 Localization's Localize component: shows its term's translation in the text
// component on its GameObject (TextMesh Pro text), or the term itself when there is no
// translation. It relocalizes when the term is set, when enabled, and when the language changes.
using UnityEngine;
using TMPro;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        string mTerm = string.Empty;

        public string Term
        {
            get { return mTerm; }
            set { SetTerm(value); }
        }

        public void SetTerm(string primary)
        {
            if (!string.IsNullOrEmpty(primary)) mTerm = primary;
            OnLocalize();
        }

        void OnEnable() { OnLocalize(); }

        public void OnLocalize()
        {
            if (string.IsNullOrEmpty(mTerm)) return;
            string s = LocalizationManager.GetTranslation(mTerm) ?? mTerm;
            TMP_Text tmp = GetComponent<TMP_Text>();
            if (tmp != null) tmp.text = s;
        }
    }
}
