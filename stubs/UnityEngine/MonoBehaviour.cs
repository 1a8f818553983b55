// Stand-in for the engine: MonoBehaviour (coroutines, Invoke) and the yield instructions.
// Coroutines run in EngineLoop; deactivating or destroying the object stops them, disabling does not.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartRoutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            if (!(Send(methodName, value) is IEnumerator routine))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return EngineLoop.StartRoutine(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) EngineLoop.Stop(routine); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in EngineLoop.coroutines.ToArray()) if (c.owner == this && c.routine == routine) EngineLoop.Stop(c);
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in EngineLoop.coroutines.ToArray()) if (c.owner == this && c.method == methodName) EngineLoop.Stop(c);
        }
        public void StopAllCoroutines() { EngineLoop.StopCoroutines(this); }

        // Calls the named method (private too) after time seconds of game time.
        public void Invoke(string methodName, float time)
        {
            EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, due = Time.timeD + time });
        }
        public void CancelInvoke() { EngineLoop.invokes.RemoveAll(i => ReferenceEquals(i.owner, this)); }
        public void CancelInvoke(string methodName) { EngineLoop.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName); }
        public bool IsInvoking(string methodName) { return EngineLoop.invokes.Exists(i => ReferenceEquals(i.owner, this) && i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        internal int resumeFrame;       // resume from this frame on
        internal double resumeTime;     // and from this game time on
        internal Coroutine waitFor;     // the coroutine it waits for
        internal Coroutine waiter;      // the coroutine waiting for this one
        internal Coroutine nestedIn;    // a yielded IEnumerator runs inside its parent and stops with it
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Waits while keepWaiting is true; the loop checks it once a frame.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }
}
