// Stand-in for the engine's 2D physics: box, circle and polygon colliders with real point tests, a simple
// rigid-body step (gravity, velocity, push-out from solid colliders along the axes), trigger messages, and the
// pointer messages (OnMouseDown etc.) that the engine sends to the collider under the pointer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        // Axis-aligned world box around the shape (z: the transform's z, no depth).
        public Bounds bounds
        {
            get
            {
                Vector3 p0 = WorldCorners(out Vector3[] more);
                var b = new Bounds(p0, Vector3.zero);
                foreach (Vector3 p in more) b.Encapsulate(p);
                return b;
            }
        }

        // One point of the shape in world space, and more that with it span the world box.
        protected abstract Vector3 WorldCorners(out Vector3[] more);

        // Whether the world point lies in the shape (x, y only).
        public abstract bool OverlapPoint(Vector2 point);

        // Point in the collider's local frame (before the offset is taken away).
        protected Vector2 ToLocal(Vector2 point) =>
            (Vector2)transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z)) - offset;

        internal bool Live => this != null && isActiveAndEnabled;

        public bool IsTouchingLayers(int layerMask = -1)
        {
            if (!Live) return false;
            foreach (Collider2D c in Physics2D.AllColliders())
                if (c != this && (layerMask & (1 << c.gameObject.layer)) != 0 && Physics2D.Touching(this, c)) return true;
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override bool OverlapPoint(Vector2 point)
        {
            Vector2 l = ToLocal(point);
            return Math.Abs(l.x) <= size.x * 0.5f && Math.Abs(l.y) <= size.y * 0.5f;
        }

        protected override Vector3 WorldCorners(out Vector3[] more)
        {
            Vector2 h = size * 0.5f;
            more = new[]
            {
                transform.TransformPoint(offset + new Vector2(h.x, -h.y)),
                transform.TransformPoint(offset + new Vector2(-h.x, h.y)),
                transform.TransformPoint(offset + new Vector2(h.x, h.y)),
            };
            return transform.TransformPoint(offset - h);
        }

        // Closest point of the box to a world point (world space).
        internal Vector2 ClosestPoint(Vector2 world)
        {
            Vector2 l = ToLocal(world), h = size * 0.5f;
            var c = new Vector2(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y));
            return transform.TransformPoint(c + offset);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal Vector2 WorldCenter => transform.TransformPoint(offset);
        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }

        public override bool OverlapPoint(Vector2 point) => (point - WorldCenter).sqrMagnitude <= WorldRadius * WorldRadius;

        protected override Vector3 WorldCorners(out Vector3[] more)
        {
            Vector3 c = transform.TransformPoint(offset);
            float r = WorldRadius;
            more = new[] { c + new Vector3(r, r, 0f) };
            return c - new Vector3(r, r, 0f);
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        Vector2[][] paths = { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };

        // Path 0.
        public Vector2[] points { get => (Vector2[])paths[0].Clone(); set => SetPath(0, value); }

        public int pathCount
        {
            get => paths.Length;
            set
            {
                var p = new Vector2[value][];
                for (int i = 0; i < value; i++) p[i] = i < paths.Length ? paths[i] : new Vector2[0];
                paths = p;
            }
        }

        public void SetPath(int index, Vector2[] points)
        {
            if (index >= paths.Length) pathCount = index + 1;
            // a fresh outer array, so an instantiated copy keeps its own paths
            var p = (Vector2[][])paths.Clone();
            p[index] = (Vector2[])points.Clone();
            paths = p;
        }

        // Even-odd rule over all paths, so a path inside another is a hole.
        public override bool OverlapPoint(Vector2 point)
        {
            Vector2 l = ToLocal(point);
            bool inside = false;
            foreach (Vector2[] p in paths)
                for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
                    if ((p[i].y > l.y) != (p[j].y > l.y) && l.x < (p[j].x - p[i].x) * (l.y - p[i].y) / (p[j].y - p[i].y) + p[i].x)
                        inside = !inside;
            return inside;
        }

        protected override Vector3 WorldCorners(out Vector3[] more)
        {
            var pts = new List<Vector3>();
            foreach (Vector2[] p in paths) foreach (Vector2 v in p) pts.Add(transform.TransformPoint(v + offset));
            if (pts.Count == 0) pts.Add(transform.TransformPoint(offset));
            more = pts.ToArray();
            return pts[0];
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        internal bool Live => this != null && gameObject.activeInHierarchy;
    }

    public static class Physics2D
    {
        // Touching any static state runs this first, so EngineLoop.Reset also resets it.
        static Physics2D() { EngineLoop.ResetHooks += ResetState; }

        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static Vector2 gravity = new Vector2(0f, -9.81f);
        public static float defaultContactOffset = 0.01f;

        // Enabled colliders on active objects, in the order FindObjectsOfType gives them.
        internal static List<Collider2D> AllColliders()
        {
            var list = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>()) if (c.Live) list.Add(c);
            return list;
        }

        // ---- shape overlap ----

        // Overlap of two shapes: exact for circle-circle and circle-box, by world boxes otherwise.
        // slack > 0 also counts shapes that are that close as overlapping (contact).
        internal static bool Overlap(Collider2D a, Collider2D b, float slack)
        {
            if (a is BoxCollider2D && b is CircleCollider2D) (a, b) = (b, a);
            if (a is CircleCollider2D ca)
            {
                float r = ca.WorldRadius + slack;
                if (b is CircleCollider2D cb) return (ca.WorldCenter - cb.WorldCenter).magnitude <= r + cb.WorldRadius;
                if (b is BoxCollider2D bb) return (bb.ClosestPoint(ca.WorldCenter) - ca.WorldCenter).magnitude <= r;
            }
            Bounds x = a.bounds, y = b.bounds;
            return x.min.x <= y.max.x + slack && x.max.x + slack >= y.min.x && x.min.y <= y.max.y + slack && x.max.y + slack >= y.min.y;
        }

        internal static bool Touching(Collider2D a, Collider2D b) => Overlap(a, b, defaultContactOffset);

        // ---- rigid bodies ----

        // Moves the bodies by their velocity (they also fall by gravity), then pushes each body out of the solid
        // colliders it entered, one axis at a time, stopping its speed on that axis.
        // A body that walks into another body pushes it along, unless that one is blocked.
        public static bool Simulate(float step)
        {
            if (step <= 0f) return false;
            var bodies = new List<Rigidbody2D>();
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>()) if (rb.Live) bodies.Add(rb);
            if (bodies.Count == 0) return false;
            List<Collider2D> solids = AllColliders().FindAll(c => !c.isTrigger);
            var owner = new Dictionary<Collider2D, Rigidbody2D>();
            foreach (Collider2D c in solids) owner[c] = c.attachedRigidbody;

            foreach (Rigidbody2D rb in bodies)
            {
                rb.velocity += gravity * (rb.gravityScale * step);
                for (int axis = 1; axis >= 0; axis--)   // vertical first, so a body resting on floor tiles slides over their seams
                {
                    Vector2 move = Vector2.zero;
                    move[axis] = rb.velocity[axis] * step;
                    if (move[axis] == 0f) continue;
                    rb.position += move;
                    float push = PushOut(rb, axis, solids, owner, axis == 0 ? null : rb);
                    if (push != 0f && Math.Sign(push) != Math.Sign(move[axis]))
                    {
                        Vector2 v = rb.velocity;
                        v[axis] = 0f;
                        rb.velocity = v;
                    }
                }
            }
            return true;
        }

        const float SEPARATION_EPS = 0.001f;

        // Penetration of a into b along an axis (signed: how far a must move), 0 when they don't overlap.
        static float Penetration(Bounds a, Bounds b, int axis)
        {
            int other = 1 - axis;
            if (Math.Min(a.max[other], b.max[other]) - Math.Max(a.min[other], b.min[other]) <= SEPARATION_EPS) return 0f;
            float over = Math.Min(a.max[axis], b.max[axis]) - Math.Max(a.min[axis], b.min[axis]);
            if (over <= SEPARATION_EPS) return 0f;
            return a.center[axis] < b.center[axis] ? -over : over;
        }

        // Pushes the body out of every solid collider it overlaps along one axis; returns the last push. pusher: null
        // when the body may shove dynamic bodies ahead of it, else the body that shoves it (whose colliders it ignores).
        static float PushOut(Rigidbody2D rb, int axis, List<Collider2D> solids, Dictionary<Collider2D, Rigidbody2D> owner, Rigidbody2D pusher)
        {
            float last = 0f;
            foreach (Collider2D mine in solids)
            {
                if (owner[mine] != rb) continue;
                foreach (Collider2D c in solids)
                {
                    Rigidbody2D other = owner[c];
                    if (other == rb || (pusher != null && other == pusher)) continue;
                    float pen = Penetration(mine.bounds, c.bounds, axis);
                    if (pen == 0f) continue;
                    if (pusher == null && other != null && other.Live)
                    {
                        // shove the other body ahead, let it be blocked by what is behind it, then give way the rest
                        Vector2 shove = Vector2.zero;
                        shove[axis] = -pen;
                        other.position += shove;
                        PushOut(other, axis, solids, owner, rb);
                        pen = Penetration(mine.bounds, c.bounds, axis);
                        if (pen == 0f) continue;
                    }
                    Vector2 d = Vector2.zero;
                    d[axis] = pen;
                    rb.position += d;
                    last = pen;
                }
            }
            return last;
        }

        // ---- triggers ----

        struct Pair : IEquatable<Pair>
        {
            public Collider2D a, b;
            public bool Equals(Pair o) => (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b);
        }

        static HashSet<Pair> touchingPairs = new HashSet<Pair>();

        // Frame hook: steps the bodies by Time.deltaTime, then sends OnTriggerEnter2D /
        // OnTriggerStay2D / OnTriggerExit2D(Collider2D other) to both objects of each pair of overlapping colliders
        // where one is a trigger and at least one belongs to an active Rigidbody2D (as the engine requires).
        internal static void SendTriggerEvents()
        {
            Simulate(Time.deltaTime);
            List<Collider2D> all = AllColliders();
            var rbs = new Rigidbody2D[all.Count];
            for (int i = 0; i < all.Count; i++) { Rigidbody2D rb = all[i].attachedRigidbody; rbs[i] = rb != null && rb.Live ? rb : null; }

            var now = new HashSet<Pair>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    if (!all[i].isTrigger && !all[j].isTrigger) continue;
                    if (rbs[i] == null && rbs[j] == null) continue;
                    if (rbs[i] != null && rbs[i] == rbs[j]) continue;
                    if (Overlap(all[i], all[j], 0f)) now.Add(new Pair { a = all[i], b = all[j] });
                }

            var msgs = new List<(Collider2D to, Collider2D other, string msg)>();
            foreach (Pair p in touchingPairs)
                if (!now.Contains(p)) { msgs.Add((p.a, p.b, "OnTriggerExit2D")); msgs.Add((p.b, p.a, "OnTriggerExit2D")); }
            foreach (Pair p in now)
            {
                string m = touchingPairs.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                msgs.Add((p.a, p.b, m));
                msgs.Add((p.b, p.a, m));
            }
            touchingPairs = now;
            foreach (var (to, other, msg) in msgs) SendTrigger(to, other, msg);
        }

        // To the collider's object, and to its body's object when that is another one.
        static void SendTrigger(Collider2D to, Collider2D other, string msg)
        {
            if (to == null || other == null) return;
            to.gameObject.SendMessage(msg, other);
            Rigidbody2D rb = to == null ? null : to.attachedRigidbody;
            if (rb != null && rb.gameObject != to.gameObject) rb.gameObject.SendMessage(msg, other);
        }

        // ---- pointer messages ----

        static GameObject hoverObj, downObj;

        // The topmost collider under the pointer: cameras by depth, highest first; in a camera, colliders on layers it
        // draws (not "Ignore Raycast"), nearest to the camera first, then the last found.
        internal static Collider2D PointerHit(Vector2 screen)
        {
            List<Collider2D> all = null;
            var cams = new List<Camera>(Camera.allCameras);
            cams.Sort((x, y) => y.depth.CompareTo(x.depth));
            foreach (Camera cam in cams)
            {
                if (!cam.pixelRect.Contains(screen)) continue;
                all ??= AllColliders();
                Collider2D best = null;
                float bestDist = 0f;
                foreach (Collider2D c in all)
                {
                    int bit = 1 << c.gameObject.layer;
                    if ((cam.cullingMask & bit & DefaultRaycastLayers) == 0) continue;
                    if (!cam.ScreenPointOnPlane(screen, c.transform.position.z, out Vector3 w, out float dist)) continue;
                    if (!c.OverlapPoint(w)) continue;
                    if (best == null || dist <= bestDist) { best = c; bestDist = dist; }
                }
                if (best != null) return best;
            }
            return null;
        }

        // Frame hook: OnMouseDown on the press frame to the object hit, OnMouseDrag while held and OnMouseUp on release
        // to the object pressed, OnMouseUpAsButton before it when released over that same object; then
        // OnMouseExit / OnMouseEnter / OnMouseOver as the object under the pointer changes or stays.
        internal static void SendMouseEvents()
        {
            Collider2D hitc = PointerHit(Input.mousePosition);
            GameObject hit = hitc != null ? hitc.gameObject : null;

            if (Input.GetMouseButtonDown(0))
            {
                downObj = hit;
                if (hit != null) hit.SendMessage("OnMouseDown");
            }
            else if (!Input.GetMouseButton(0))
            {
                if (downObj != null)
                {
                    if (hit == downObj) downObj.SendMessage("OnMouseUpAsButton");
                    if (downObj != null) downObj.SendMessage("OnMouseUp");
                }
                downObj = null;
            }
            else if (downObj != null) downObj.SendMessage("OnMouseDrag");

            if (hit == hoverObj)
            {
                if (hit != null) hit.SendMessage("OnMouseOver");
            }
            else
            {
                if (hoverObj != null) hoverObj.SendMessage("OnMouseExit");
                if (hit != null) { hit.SendMessage("OnMouseEnter"); hit.SendMessage("OnMouseOver"); }
            }
            hoverObj = hit;
        }

        internal static void ResetState()
        {
            hoverObj = downObj = null;
            touchingPairs = new HashSet<Pair>();
            gravity = new Vector2(0f, -9.81f);
        }
    }
}
