// Stand-in for the engine: MonoBehaviour (coroutines, Invoke) and the yield instructions.
// Coroutines run in EngineLoop; deactivating or destroying the object stops them, disabling does not.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartRoutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            if (!(Send(methodName, value) is IEnumerator routine))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return EngineLoop.StartRoutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) EngineLoop.Stop(routine); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in EngineLoop.coroutines.ToArray()) if (c.owner == this && c.routine == routine) EngineLoop.Stop(c);
        }

        // Calls the named method (private too) after time seconds of game time.
        public void Invoke(string methodName, float time)
        {
            EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, due = Time.timeD + time });
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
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
}
