// Circular-drag gesture (ROLLER_WRENCH, _VALVE, _HANDLE, _CRANK): while active, a press on
// trTarget's collider starts a drag, and the pointer's angle change around trTarget turns it.
// curroll counts the radians turned in the set direction (SetCW/SetCCW); turning the other way
// takes them back, down to 0. completed is set at REQUIREDROLLS full turns. The drag ignores
// GC.blockUI, as the actions that use it block the UI meanwhile.
using UnityEngine;

namespace Game
{
    public class Roller : MonoBehaviour
    {
        public Transform trTarget;
        public float REQUIREDROLLS = 2f;

        public float curroll;
        public bool completed;

        private int phase = -1; // 0: waiting for a press on the target, 1: dragging
        private float dir = 1f; // 1: counterclockwise, -1: clockwise
        private float lastangle;

        private void Update()
        {
            if (phase == 0)
            {
                Collider2D col = trTarget.GetComponent<Collider2D>();
                if (GC.Instance.lmbpressed && col.enabled && col.OverlapPoint(GC.mposw))
                {
                    lastangle = PointerAngle();
                    phase = 1;
                }
            }
            else if (phase == 1)
            {
                if (!GC.Instance.lmbisdown)
                {
                    phase = 0;
                    return;
                }

                float a = PointerAngle();
                float d = Mathf.DeltaAngle(lastangle * Mathf.Rad2Deg, a * Mathf.Rad2Deg) * Mathf.Deg2Rad;
                lastangle = a;

                float newroll = Mathf.Max(curroll + d * dir, 0f);
                float step = newroll - curroll;
                if (step == 0f)
                    return;

                curroll = newroll;
                trTarget.Rotate(0f, 0f, step * dir * Mathf.Rad2Deg);

                if (TutorialController.Instance.curstage == TutorialController.TUTSTAGE.TS_ROLLER) TutorialController.Instance.StageCompleted();

                if (curroll >= REQUIREDROLLS * 2f * Mathf.PI)
                {
                    completed = true;
                    phase = -1;
                }
            }
        }

        float PointerAngle()
        {
            Vector3 v = GC.mposw - trTarget.position;
            return Mathf.Atan2(v.y, v.x);
        }

        public void Activate()
        {
            curroll = 0f;
            completed = false;
            phase = 0;
        }

        public void Deactivate()
        {
            phase = -1;
        }

        public void SetCW()
        {
            dir = -1f;
        }

        public void SetCCW()
        {
            dir = 1f;
        }
    }
}
