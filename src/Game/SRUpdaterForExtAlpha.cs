// Keeps the external-alpha property block of this object's SpriteRenderer current: whenever the
// sprite changes, GC.SetExtAlphaMPBOnSR is applied again. DKAnimator removes it before a clip plays
// on the renderer.
using UnityEngine;

namespace Game
{
    public class SRUpdaterForExtAlpha : MonoBehaviour
    {
        private SpriteRenderer sr;
        private Sprite lastsprite;

        void Awake()
        {
            sr = GetComponent<SpriteRenderer>();
        }

        void LateUpdate()
        {
            if (sr.sprite != lastsprite)
            {
                lastsprite = sr.sprite;
                GC.Instance.SetExtAlphaMPBOnSR(sr);
            }
        }
    }
}
