/*
 * Shows one level token on the world map in a locked, done or current state, swapping its sprite,
 * enabling or disabling its click collider and placing the shared current-level marker. Clicks
 * report the token's position in the map's token list.
 */
using UnityEngine;

namespace Game
{
    public class MapToken : MonoBehaviour {
        public SpriteRenderer srMapToken;
        public SpriteRenderer srMouse;
        public SpriteRenderer srCheckmark;
        public SpriteRenderer srLock;
        public Scaler sMapToken;
        public GameObject goMapTokenCurrentMarker;
        public Sprite spMapTokenLocked;
        public Sprite spMapTokenDone;
        public CircleCollider2D cc2d;

        public void SetLocked()
        {
            srMapToken.sprite = spMapTokenLocked;
            cc2d.enabled = false;
        }

        public void SetDone()
        {
            srMapToken.sprite = spMapTokenDone;
            cc2d.enabled = true;
            goMapTokenCurrentMarker.SetActive(false);
        }

        public void SetCurrent()
        {
            // The current level keeps the locked sprite but gets a live collider; the marker takes
            // this token's local position, so the two line up only if they share a parent space.
            srMapToken.sprite = spMapTokenLocked;
            goMapTokenCurrentMarker.SetActive(true);
            goMapTokenCurrentMarker.transform.localPosition = transform.localPosition;
            cc2d.enabled = true;
        }

        void OnMouseUpAsButton()
        {
            // Clicks are ignored while the map is being dragged; a token missing from mtMapTokens
            // reports index -1.
            if(Game.GC.Instance.MapInstance != null && !Game.GC.Instance.MapInstance.mapdrag)
                Game.GC.Instance.MapInstance.OnClickedLevel(Game.GC.Instance.MapInstance.mtMapTokens.IndexOf(this));
        }
    }
}
