/*
 * Two cave scene pieces. Each starts a Mover and then polls it in Update until the move ends. A
 * door slides vertically between local y 0 and y -295 at a fixed speed and reports its direction
 * through state. A lift moves 288 units up or down, flips its direction when done and notifies
 * Morty.
 */
using UnityEngine;

namespace Game
{
    public class MG_L50_Door : MonoBehaviour
    {
        private const float MOVESPEED = 50f;
        public Mover mover;
        public bool isOpen = false;
        /// <summary>
        /// 1 while opening, -1 while closing, 0 when idle. The cave minigame saves and restores it.
        /// </summary>
        public int state = 0;
        private int phase = 0;
        private Vector3 closedPos = Vector3.zero;
        private Vector3 openPos = new Vector3(0, -295);

        void Start()
        {
            // Both targets take the door's own x, so the door moves only vertically.
            closedPos.x = openPos.x = transform.localPosition.x;
        }

        void Update()
        {
            if (phase == 0)
                return;

            if (phase == 10)
            {
                if (!mover.moving)
                {
                    GC.Instance.SfxStop(SND.SFX_L50_WALLSMOVING);
                    // isOpen becomes true only when the opening move ends, while Close clears it
                    // at once.
                    isOpen = true;
                    state = 0;
                    phase = 0;
                }
            }

            else if (phase == 20)
            {
                if (!mover.moving)
                {
                    GC.Instance.SfxStop(SND.SFX_L50_WALLSMOVING);
                    state = 0;
                    phase = 0;
                }
            }
        }

        public void Open()
        {
            // Duration is distance divided by MOVESPEED. A full slide from y 0 to -295 takes 5.9
            // seconds, and a partial slide takes proportionally less.
            float dur = Mathf.Abs(transform.localPosition.y - openPos.y);
            mover.MoveTo(openPos, dur / MOVESPEED, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_STOP, 0.0f, true);
            GC.Instance.SfxPlay(SND.SFX_L50_WALLSMOVING);
            state = 1;
            phase = 10;
        }

        public void Close()
        {
            isOpen = false;
            float dur = Mathf.Abs(transform.localPosition.y - closedPos.y);
            mover.MoveTo(closedPos, dur / MOVESPEED, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_STOP, 0.0f, true);
            GC.Instance.SfxPlay(SND.SFX_L50_WALLSMOVING);
            state = -1;
            phase = 20;
        }
    }

    public class MG_L50_Lift : MonoBehaviour
    {
        public Mover mover;
        public MG_L50_Morty Morty;
        private int phase = 0;
        private const float MOVEDUR = 4f;
        /// <summary>
        /// Sign of the next move: 1 moves up 288 units and -1 moves down. It flips after each
        /// finished move.
        /// </summary>
        public int nextdir;

        void Update()
        {
            if (phase == 0)
                return;

            if (phase == 10)
            {
                if (!mover.moving)
                {
                    nextdir *= -1;
                    Morty.LiftingDone();
                    phase = 0;
                }
            }
        }

        public void Move()
        {
            GC.Instance.SfxPlay(SND.SFX_L50_ELEVATOR);
            mover.MoveBy(new Vector3(0, nextdir * 288), MOVEDUR, Mover.MoveMode.MM_SMOOTHSTEPDOUBLE, SAEB.SAEB_STOP, 0.0f, true);
            phase = 10;
        }
    }
}
