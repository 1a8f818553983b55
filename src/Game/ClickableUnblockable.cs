/*
 * Forwards the same mouse callbacks as Clickable to inspector-assigned UnityEvents but never
 * checks GC.Instance.blockUI, so its events still fire while the UI is blocked.
 */
using UnityEngine.Events;
using UnityEngine;

namespace Game
{
    public class ClickableUnblockable : MonoBehaviour
    {
        public UnityEvent Click;
        public UnityEvent OMDown;
        public UnityEvent OMUp;
        public UnityEvent OMDrag;
        public UnityEvent OMEnter;
        public UnityEvent OMExit;

        void OnMouseUpAsButton()
        {
            // Fires only when the button is released over the collider it was pressed on.
            Click.Invoke();
        }

        void OnMouseDown()
        {
            OMDown.Invoke();
        }

        void OnMouseUp()
        {
            OMUp.Invoke();
        }

        void OnMouseDrag()
        {
            OMDrag.Invoke();
        }

        void OnMouseEnter()
        {
            OMEnter.Invoke();
        }

        void OnMouseExit()
        {
            OMExit.Invoke();
        }
    }
}
