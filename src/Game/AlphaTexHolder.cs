using UnityEngine;

namespace Game
{
    public class AlphaTexHolder : MonoBehaviour
    {
        public Texture2D t2dAlpha;							// bw image used for alpha (B&w)
    }
}
