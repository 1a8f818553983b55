// Stand-in for the engine's Input, Touch and Screen. Nothing is read from a device: the host or a test sets the
// pointer and touches (SetPointer, SetTouches, ClearTouches); BeginFrame, called by the frame driver,
// turns what was set since the last frame into this frame's state and its Down/Up edges.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // Touching any static state runs this first, so EngineLoop.Reset also resets it.
        static Input() { EngineLoop.ResetHooks += ResetState; }

        struct PointerState { public Vector2 pos; public bool down; }
        // One queued frame of input: a pointer state, and the touches when SetTouches queued it.
        struct Pending { public PointerState pointer; public bool pointerSet; public Touch[] touches; }

        static readonly Queue<Pending> pending = new Queue<Pending>();
        static PointerState cur, prev;
        static Touch[] curTouches = new Touch[0];

        // ---- stand-in setters (host and tests) ----

        // Queues a pointer state (screen pixels, button 0 held or not) for the next frame. A press and a release set
        // between two frames give one frame with the button down, then one with it up.
        public static void SetPointer(Vector2 screenPos, bool down)
        {
            pending.Enqueue(new Pending { pointer = new PointerState { pos = screenPos, down = down }, pointerSet = true });
        }

        // Queues the touches of one frame. A phase left at Began for a finger already down becomes Moved or
        // Stationary; a zero deltaPosition is computed from the same finger's last position. The first touch
        // also drives the pointer, as on a device.
        public static void SetTouches(params Touch[] touches)
        {
            var p = new Pending { touches = (Touch[])touches.Clone() };
            p.pointerSet = true;
            p.pointer.pos = touches.Length > 0 ? touches[0].position : LastQueuedPointer().pos;
            p.pointer.down = touches.Length > 0 && touches[0].phase != TouchPhase.Ended && touches[0].phase != TouchPhase.Canceled;
            pending.Enqueue(p);
        }

        public static void ClearTouches() => SetTouches();

        static PointerState LastQueuedPointer()
        {
            PointerState last = cur;
            foreach (var s in pending) if (s.pointerSet) last = s.pointer;
            return last;
        }

        // ---- frame hook and reset ----

        internal static void BeginFrame()
        {
            prev = cur;
            Touch[] next = null;
            if (pending.Count > 0)
            {
                Pending p = pending.Dequeue();
                next = p.touches;
                if (p.pointerSet) cur = p.pointer;
                // plain pointer moves are taken together up to the next change of the button
                if (next == null)
                    while (pending.Count > 0 && pending.Peek().touches == null && pending.Peek().pointer.down == cur.down)
                        cur = pending.Dequeue().pointer;
            }

            Touch[] last = curTouches;
            if (next == null)
            {
                // fingers stay where they are; ended ones are gone
                var held = new List<Touch>();
                foreach (Touch t in last)
                    if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                    {
                        var h = t;
                        h.phase = TouchPhase.Stationary;
                        h.deltaPosition = Vector2.zero;
                        held.Add(h);
                    }
                next = held.ToArray();
            }
            for (int i = 0; i < next.Length; i++)
            {
                Touch t = next[i];
                foreach (Touch p in last)
                {
                    if (p.fingerId != t.fingerId || p.phase == TouchPhase.Ended || p.phase == TouchPhase.Canceled) continue;
                    if (t.deltaPosition == Vector2.zero) t.deltaPosition = t.position - p.position;
                    if (t.phase == TouchPhase.Began) t.phase = t.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
                }
                next[i] = t;
            }
            curTouches = next;
        }

        internal static void ResetState()
        {
            pending.Clear();
            cur = prev = default;
            curTouches = new Touch[0];
        }

        // ---- the engine's members ----

        public static Vector3 mousePosition => new Vector3(cur.pos.x, cur.pos.y, 0f);
        public static bool GetMouseButton(int button) => button == 0 && cur.down;
        public static bool GetMouseButtonDown(int button) => button == 0 && cur.down && !prev.down;

        public static int touchCount => curTouches.Length;
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount) throw new System.ArgumentException("Index out of bounds.");
            return curTouches[index];
        }
    }

    public static class Screen
    {
        // Touching any static state runs this first, so EngineLoop.Reset also resets it.
        static Screen() { EngineLoop.ResetHooks += ResetState; }

        // Stand-in: the size is settable by the host or a test (default a 2048x1536 tablet).
        public static int width { get; set; } = 2048;
        public static int height { get; set; } = 1536;

        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }

        internal static void ResetState()
        {
            width = 2048; height = 1536;
        }
    }
}
