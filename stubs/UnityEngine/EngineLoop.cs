// Stand-in for the engine: the frame driver (EngineLoop, the stand-in's own API) and Time.
// One Frame: time, input, Start, mouse events, Update, coroutines, Invoke timers, LateUpdate,
// trigger events, pending Destroy, pending scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();       // creation order
        internal static readonly List<Component> behaviours = new List<Component>();      // components with messages, creation order
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        internal class Invocation { internal MonoBehaviour owner; internal string method; internal double due; }
        const double Eps = 1e-5;

        // Stand-in parts add their own clean-up here; Reset calls them.
        internal static event Action ResetHooks;

        // Exceptions thrown by game code inside messages and coroutines: printed and kept, the loop goes on.
        public static readonly List<Exception> exceptions = new List<Exception>();
        internal static void Report(Exception e)
        {
            exceptions.Add(e);
            Console.Out.WriteLine("Exception: " + e);
        }

        public static void RunSeconds(float seconds, float dt = 1f / 60f)
        {
            int n = (int)Math.Ceiling(seconds / dt - 1e-4);
            for (int i = 0; i < n; i++) Frame(dt);
        }

        public static void Frame(float dt = 1f / 60f)
        {
            Time.unscaledDeltaTime = dt;
            // Not capped here, unlike the engine, which limits deltaTime to Time.maximumDeltaTime.
            Time.deltaTime = dt * Time.timeScale;
            Time.timeD += Time.deltaTime;
            Time.frameCount++;

            Input.BeginFrame();
            RunStarts();
            Physics2D.SendMouseEvents();
            foreach (Component c in behaviours.ToArray())
                if (c.started && c.live && !c.destroyed) c.Send("Update");
            RunCoroutines();
            RunInvokes();
            foreach (Component c in behaviours.ToArray())
                if (c.started && c.live && !c.destroyed) c.Send("LateUpdate");
            // Trigger messages come after LateUpdate here; the engine sends them in its physics
            // step, before Update.
            Physics2D.SendTriggerEvents();
            RunDestroys();
            SceneManager.ApplyPendingLoad();

            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(c => c.destroyed);
        }

        // Start before the first Update, for every live component not started yet (also those created in a Start).
        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (Component c in behaviours.ToArray())
                {
                    if (c.started || !c.live || c.destroyed) continue;
                    c.started = any = true;
                    if (c.Send("Start") is IEnumerator routine && c is MonoBehaviour mb) StartRoutine(mb, routine);
                }
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (Time.timeD + Eps < i.due || !invokes.Remove(i)) continue;
                if (!i.owner.destroyed) i.owner.Send(i.method);
            }
        }

        static void RunDestroys()
        {
            for (int k = 0; k < destroys.Count; k++)
            {
                if (destroys[k].Value > Time.timeD + Eps) continue;
                Object o = destroys[k].Key;
                destroys.RemoveAt(k--);
                o.DestroyNow();
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine to its next yield and records what it waits for.
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Report(e); more = false; }
                if (c.done) return;
                if (!more) { Finish(c); return; }
                if (Wait(c, c.routine.Current)) return;
            }
        }

        // False when there is nothing to wait for and the coroutine goes on at once.
        static bool Wait(Coroutine c, object y)
        {
            c.resumeFrame = Time.frameCount + 1;
            c.resumeTime = 0;
            switch (y)
            {
                case WaitForSeconds w: c.resumeTime = Time.timeD + w.seconds; return true;
                // Can resume in this frame's coroutine pass, which runs before LateUpdate; the
                // engine resumes it after rendering, once LateUpdate is done.
                case WaitForEndOfFrame _: c.resumeFrame = Time.frameCount; return true;
                case Coroutine co:
                    if (co.done) return false;
                    c.waitFor = co;
                    co.waiter = c;
                    return true;
                case IEnumerator e:
                    var child = new Coroutine { owner = c.owner, routine = e, nestedIn = c };
                    coroutines.Add(child);
                    Step(child);
                    if (child.done) return false;
                    c.waitFor = child;
                    child.waiter = c;
                    return true;
                default: return true;   // null and anything else: the next frame
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            Coroutine w = c.waiter;
            if (w != null && !w.done && w.waitFor == c) { w.waitFor = null; Step(w); }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.waitFor != null)
                {
                    if (!c.waitFor.done) continue;
                    c.waitFor = null;   // it was stopped: go on
                }
                else if (Time.frameCount < c.resumeFrame || Time.timeD + Eps < c.resumeTime) continue;
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Stop(Coroutine c)
        {
            c.done = true;
            if (c.waitFor != null && c.waitFor.nestedIn == c) Stop(c.waitFor);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, owner) && !c.done) Stop(c);
        }

        // Destroys every object at once, clears scenes, pending work, time and the stand-in parts' state.
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            exceptions.Clear();
            Time.Reset();
            SceneManager.ResetState();
            Resources.ResetState();
            Application.ResetState();
            ResetHooks?.Invoke();
        }
    }

    public static class Time
    {
        internal static double timeD;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            timeD = 0;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
