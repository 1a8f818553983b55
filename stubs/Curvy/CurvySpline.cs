// Stand-in for Curvy splines (FluffyUnderware.Curvy): a spline is a GameObject whose children
// carrying CurvySplineSegment are its control points, in child order. The curve is an open
// Catmull-Rom through them; segment i runs from control point i to i+1. Positions returned by
// Interpolate are in the spline's local space, as in Curvy; Length is in world units.
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public class CurvySpline : MonoBehaviour
    {
        // Set once the spline has run its Start, as Curvy initializes during its first frame.
        public bool IsInitialized { get; private set; }

        void Start() { IsInitialized = true; }

        // The control points, read from the children each time so that later changes count.
        internal List<CurvySplineSegment> ControlPoints
        {
            get {
                List<CurvySplineSegment> cps = new List<CurvySplineSegment>();
                for (int i = 0; i < transform.childCount; i++) {
                    CurvySplineSegment cp = transform.GetChild(i).GetComponent<CurvySplineSegment>();
                    if (cp != null) cps.Add(cp);
                }
                return cps;
            }
        }

        // Control point idx.
        public CurvySplineSegment this[int idx] { get { return ControlPoints[idx]; } }

        // Every control point that starts a segment (all but the last).
        public List<CurvySplineSegment> Segments
        {
            get {
                List<CurvySplineSegment> cps = ControlPoints;
                if (cps.Count > 0) cps.RemoveAt(cps.Count - 1);
                return cps;
            }
        }

        // tf 0..1 over the whole spline, each segment taking an equal share.
        public Vector3 Interpolate(float tf)
        {
            List<CurvySplineSegment> segs = Segments;
            if (segs.Count == 0) {
                List<CurvySplineSegment> cps = ControlPoints;
                return cps.Count > 0 ? cps[0].transform.localPosition : Vector3.zero;
            }
            float f = Mathf.Clamp01(tf) * segs.Count;
            int i = Mathf.Min((int)f, segs.Count - 1);
            return segs[i].Interpolate(f - i);
        }
    }

    public class CurvySplineSegment : MonoBehaviour
    {
        const int LENGTHSTEPS = 16;

        public CurvySpline Spline { get { return transform.parent != null ? transform.parent.GetComponent<CurvySpline>() : null; } }

        // World position of this control point.
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        // Position at localF 0..1 between this control point and the next, in the spline's space.
        public Vector3 Interpolate(float localF)
        {
            List<CurvySplineSegment> cps = Spline.ControlPoints;
            int i = cps.IndexOf(this);
            Vector3 p1 = cps[i].transform.localPosition;
            if (i + 1 >= cps.Count) return p1;
            Vector3 p2 = cps[i + 1].transform.localPosition;
            Vector3 p0 = i > 0 ? cps[i - 1].transform.localPosition : p1;
            Vector3 p3 = i + 2 < cps.Count ? cps[i + 2].transform.localPosition : p2;
            float t = Mathf.Clamp01(localF), t2 = t * t, t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        // World length of this segment, summed over straight steps.
        internal float Length
        {
            get {
                Transform st = Spline.transform;
                float l = 0f;
                Vector3 prev = st.TransformPoint(Interpolate(0f));
                for (int k = 1; k <= LENGTHSTEPS; k++) {
                    Vector3 p = st.TransformPoint(Interpolate(k / (float)LENGTHSTEPS));
                    l += Vector3.Distance(prev, p);
                    prev = p;
                }
                return l;
            }
        }
    }
}
