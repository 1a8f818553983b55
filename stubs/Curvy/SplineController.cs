// Stand-in for Curvy's controllers (FluffyUnderware.Curvy.Controllers): a SplineController moves
// its own transform along its Spline at Speed world units per second while playing, from the
// relative Position 0..1, and stops at the end, raising OnEndReached.
using UnityEngine;
using UnityEngine.Events;

namespace FluffyUnderware.Curvy.Controllers
{
    public abstract class CurvyController : MonoBehaviour
    {
        public float Speed { get; set; }
        // Relative position on the path, 0 (start) to 1 (end).
        public float Position { get; set; }

        protected bool playing;

        public void Play() { playing = true; }
        // Halts where it is.
        public void Stop() { playing = false; }
        // Moves the object to the current Position.
        public void Prepare() { Place(); }

        protected abstract void Place();
    }

    public class SplineController : CurvyController
    {
        public CurvySpline Spline;
        // Wired by the scene to the owner's end-of-path handler.
        public UnityEvent OnEndReached = new UnityEvent();

        protected override void Place()
        {
            if (Spline != null)
                transform.position = Spline.transform.TransformPoint(Spline.Interpolate(Position));
        }

        void Update()
        {
            if (!playing || Spline == null) return;
            var segs = Spline.Segments;
            if (segs.Count == 0) return;
            // Each segment takes an equal share of Position, so a step is its world length share.
            int i = Mathf.Min((int)(Position * segs.Count), segs.Count - 1);
            float len = segs[i].Length * segs.Count;
            Position = len > 0f ? Position + Speed * Time.deltaTime / len : 1f;
            if (Position >= 1f) {
                Position = 1f;
                Place();
                playing = false;
                OnEndReached.Invoke();
            } else {
                Place();
            }
        }
    }
}
