/*
 * Drives one scripted character along a fixed list of waypoints, playing walk clips and speech or
 * thought bubbles. Awake collects the waypoints from the children of AWaypoint and the bubble
 * under ABubble. SetPos, Teleport and the Move variants all read Waypoints[curWaypoint] and then
 * advance curWaypoint, so each call uses up the next waypoint in child order. The Move variants
 * hand the tween to mover and return its duration so callers can wait on it. Say and Think share
 * the curText counter, so lines are numbered in call order across both.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Game
{
    public class Person : MonoBehaviour
    {
        public SpriteRenderer srPerson;

        [HideInInspector] public DKAnimator dka;
        [HideInInspector] public Mover mover;
        [HideInInspector] public Fader fader;
        [HideInInspector] public Scaler scaler;
        [HideInInspector] public Rotator rotator;

        public Transform ABubble;
        public Transform AWaypoint;

        public SpeechBubble sbBubble;

        public string    termBase;
        public string    Name;

        public int curWaypoint;
        public bool Enabled;

        /// <summary>
        /// Per-axis speeds in local units per second; the slower axis decides how long a move
        /// takes.
        /// </summary>
        Vector3 MOVESPEED = new Vector3(300, 220);

        /// <summary>
        /// Number for the next bubble line. It starts at 1 and is never reset here, so the first
        /// line uses suffix 01.
        /// </summary>
        int curText = 1;

        public List<Transform> Waypoints = new List<Transform>();

        void Awake()
        {
            dka.EnableSR(Enabled);
            dka.SetSortingLayerName(srPerson.sortingLayerName);
            dka.SetSortingOrder(srPerson.sortingOrder);

            // GetComponentsInChildren also returns AWaypoint's own Transform as the first element,
            // so removing index 0 leaves only the child waypoints in hierarchy order.
            Waypoints = new List<Transform>(AWaypoint.GetComponentsInChildren<Transform>());
            Waypoints.RemoveAt(0);  // remove root

            sbBubble = ABubble.GetComponentInChildren<SpeechBubble>();
        }

        public void Show()
        {
            Enabled = true;
            dka.EnableSR(true);
        }

        public void Hide()
        {
            Enabled = false;
            dka.EnableSR(false);
        }

        public void SetPos()
        {
            // Post-increment jumps to the current waypoint and moves the index on, so the next
            // positioning or move call targets the following one; stepping past the end of the
            // list throws.
            transform.localPosition = Waypoints[curWaypoint++].localPosition;
        }

        public void SetPose(int pose, bool flipx = false)
        {
            // Clip names use two digits, e.g. pose 3 plays "Pose03".
            dka.Play("Pose" + pose.ToString("d2"), flipx);
        }

        public void FlipX(bool flipx)
        {
        }

        public void Say(bool thought = false)
        {
            // Builds the term from termBase, Name and a two-digit counter; with curText at 2 the
            // suffix is _02, and the counter then becomes 3.
            string termline = string.Format("Bubble/{0}_{1}_{2:d2}", termBase, Name, curText++);

            sbBubble.Show(termline, false, true, thought);
        }

        public void Think()
        {
            // Only the first character of termBase is swapped to T for the thought line and set to
            // S afterwards, so after the call termBase starts with S whatever it began with;
            // termBase needs at least one character.
            termBase = "T" + termBase.Substring(1);

            Say(true);

            termBase = "S" + termBase.Substring(1);
        }

        public void ShutUp()
        {
            sbBubble.Hide();
        }

        public float Move(float speedmult = 1f, Mover.MoveMode mode = Mover.MoveMode.MM_LINEAR)
        {
            Vector3    d = Waypoints[curWaypoint].localPosition - transform.localPosition;
            // Duration is the larger per-axis travel time divided by speedmult; e.g. d = (600,
            // 110) gives max(2, 0.5) = 2 s, or 1 s at speedmult 2.
            float     dur = Mathf.Max(Mathf.Abs(d.x) / MOVESPEED.x, Mathf.Abs(d.y) / MOVESPEED.y) / speedmult;

            d.Normalize();

            // Shifting by -45° makes each 90° sector centred on an axis start on a multiple of
            // 90°: up (45° to 135°) becomes 0° to 90° and lands in index 0.
            float     angle = Mathf.Atan2(d.y, d.x) - 45f * Mathf.Deg2Rad;

            if (angle < 0)
                angle += 2 * Mathf.PI;

            int     icw = Mathf.FloorToInt(angle / (90f * Mathf.Deg2Rad));

            // Raw sectors run counterclockwise (up, left, down, right), and 4 - icw reorders them
            // clockwise to match the switch. E.g. d = (1, 0): -45° wraps to 315°, floor gives 3,
            // remapped to 1, so the clip is MoveR. A zero d also ends up as MoveR with zero
            // duration.
            if (icw > 0)
                icw = 4 - icw;
                
            string    dir = string.Empty;

            switch (icw)
            {
                case 0:
                    dir = "U";
                    break;
                case 1:
                    dir = "R";
                    break;
                case 2:
                    dir = "D";
                    break;
                case 3:
                    dir = "L";
                    break;
            }

            string    clip = "Move" + dir;

            dka.Play(clip);
            // The target is read before curWaypoint advances, so it is the same waypoint used for
            // the duration and direction above.
            mover.MoveTo(Waypoints[curWaypoint++].localPosition, dur, mode, SAEB.SAEB_STOP, 0f);

            return dur;
        }

        public float MoveS(float speedmult = 1f, Mover.MoveMode mm = Mover.MoveMode.MM_LINEAR)
        {
            Vector3    d = Waypoints[curWaypoint].localPosition - transform.localPosition;
            float     dur = Mathf.Max(Mathf.Abs(d.x) / MOVESPEED.x, Mathf.Abs(d.y) / MOVESPEED.y) / speedmult;

            // Unlike Move, the clip is fixed whatever the direction.
            dka.Play("MoveUSuitcase");
            mover.MoveTo(Waypoints[curWaypoint++].localPosition, dur, mm, SAEB.SAEB_STOP, 0f);

            return dur;
        }

        public float MoveT(float speedmult = 1f, Mover.MoveMode mm = Mover.MoveMode.MM_LINEAR)
        {
            Vector3    d = Waypoints[curWaypoint].localPosition - transform.localPosition;
            float     dur = Mathf.Max(Mathf.Abs(d.x) / MOVESPEED.x, Mathf.Abs(d.y) / MOVESPEED.y) / speedmult;

            dka.Play("MoveRToolbox");
            mover.MoveTo(Waypoints[curWaypoint++].localPosition, dur, mm, SAEB.SAEB_STOP, 0f);

            return dur;
        }

        public float MoveSick(float speedmult = 1f, Mover.MoveMode mm = Mover.MoveMode.MM_LINEAR)
        {
            Vector3    d = Waypoints[curWaypoint].localPosition - transform.localPosition;
            float     dur = Mathf.Max(Mathf.Abs(d.x) / MOVESPEED.x, Mathf.Abs(d.y) / MOVESPEED.y) / speedmult;

            d.Normalize();

            float     angle = Mathf.Atan2(d.y, d.x) - 45f * Mathf.Deg2Rad;

            if (angle < 0)
                angle += 2 * Mathf.PI;

            int     icw = Mathf.FloorToInt(angle / (90f * Mathf.Deg2Rad));

            if (icw > 0)
                icw = 4 - icw;
                
            string    dir = string.Empty;

            switch (icw)
            {
                case 0:
                    dir = "U";
                    break;
                case 1:
                    dir = "R";
                    break;
                case 2:
                    dir = "D";
                    break;
                case 3:
                    dir = "L";
                    break;
            }

            // Same direction choice as Move, with Sick appended to the clip name, e.g. MoveLSick.
            string    clip = "Move" + dir + "Sick";

            dka.Play(clip);
            mover.MoveTo(Waypoints[curWaypoint++].localPosition, dur, mm, SAEB.SAEB_STOP, 0f);

            return dur;
        }

        public void Teleport()
        {
            // Like SetPos, places the person at the current waypoint instantly and advances the
            // index.
            transform.localPosition = Waypoints[curWaypoint++].localPosition;
        }
    }
}
