/*
 * Forwards Unity's mouse callbacks on this object's collider to UnityEvents assigned in the
 * inspector, and drops each one while GC.Instance.blockUI is true. Click uses OnMouseUpAsButton,
 * so it fires only when the button is released over the same collider it was pressed on.
 */
using UnityEngine.Events;
using UnityEngine;

namespace Game
{
    public class Clickable : MonoBehaviour
    {
        public UnityEvent Click;
        public UnityEvent OMDown;
        public UnityEvent OMUp;
        public UnityEvent OMDrag;
        public UnityEvent OMEnter;
        public UnityEvent OMExit;

        void OnMouseUpAsButton()
        {
            if(!GC.Instance.blockUI)
            Click.Invoke();
        }

        void OnMouseDown()
        {
            if (!GC.Instance.blockUI)
                OMDown.Invoke();
        }

        void OnMouseUp()
        {
            if (!GC.Instance.blockUI)
                OMUp.Invoke();
        }

        void OnMouseDrag()
        {
            if (!GC.Instance.blockUI)
                OMDrag.Invoke();
        }

        void OnMouseEnter()
        {
            if (!GC.Instance.blockUI)
                OMEnter.Invoke();
        }

        void OnMouseExit()
        {
            if (!GC.Instance.blockUI)
                OMExit.Invoke();
        }
    }
}
