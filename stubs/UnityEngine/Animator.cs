// Stand-in for the engine's Animator: parameters, the current state and its time; nothing is
// animated. There is no state machine of its own: Play(name) sets the current state, parameters are
// plain values, and a trigger stays set until ResetTrigger or until a transition consumes it.
// Transitions exist only when a scene gives the Animator a RuntimeAnimatorController and declares them
// on it (stand-in API below, not the engine's): states with a length and an optional follow-up state,
// and transitions that fire on a parameter condition. Update (Time.deltaTime * speed) advances the
// state's time, takes the first transition whose condition holds (consuming its trigger), and moves to
// the follow-up state once the state's length has passed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public enum Condition { If, IfNot, Equals, NotEqual, Greater, Less }

        public class State { public string name; public float length = 1f; public string next; }
        public class Transition { public string from, to, parameter; public Condition condition; public float threshold; }

        public string defaultState = "";
        public List<State> states = new List<State>();
        public List<Transition> transitions = new List<Transition>();

        // Stand-in: the first state added is the default one.
        public RuntimeAnimatorController AddState(string name, float length = 1f, string next = null)
        {
            if (states.Count == 0) defaultState = name;
            states.Add(new State { name = name, length = length, next = next });
            return this;
        }

        // Stand-in: from null means from any state. If: bool true or trigger set; IfNot: bool false;
        // Equals/NotEqual/Greater/Less compare an int or float with threshold.
        public RuntimeAnimatorController AddTransition(string from, string to, string parameter,
            Condition condition = Condition.If, float threshold = 0f)
        {
            transitions.Add(new Transition { from = from, to = to, parameter = parameter, condition = condition, threshold = threshold });
            return this;
        }

        internal State Find(string name) { return states.Find(s => s.name == name); }
    }

    public struct AnimatorStateInfo
    {
        readonly string m_Name;

        internal AnimatorStateInfo(string name) { m_Name = name; }

        public bool IsName(string name) { return name == m_Name || name == "Base Layer." + m_Name; }
    }

    public class Animator : Behaviour
    {
        RuntimeAnimatorController m_Controller;
        float m_Speed = 1f;
        // run state, not copied by Instantiate
        [System.NonSerialized] readonly Dictionary<int, float> m_Values = new Dictionary<int, float>();
        [System.NonSerialized] readonly HashSet<int> m_Triggers = new HashSet<int>();
        [System.NonSerialized] string m_State;     // null until the controller's default state is taken
        [System.NonSerialized] float m_StateTime;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; m_State = null; m_StateTime = 0f; }
        }
        public float speed { get { return m_Speed; } set { m_Speed = value; } }

        // CRC-32 of the name: the same name always gives the same hash.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (char ch in name)
            {
                crc ^= (byte)ch;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { m_Values[id] = value ? 1f : 0f; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return m_Triggers.Contains(id) || GetFloat(id) != 0f; }

        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { m_Values[id] = value; }

        public float GetFloat(int id) { float v; return m_Values.TryGetValue(id, out v) ? v : 0f; }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { m_Triggers.Add(id); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Triggers.Remove(id); }

        string State
        {
            get
            {
                if (m_State == null) m_State = m_Controller != null ? m_Controller.defaultState : "";
                return m_State;
            }
        }

        float Length(string state)
        {
            RuntimeAnimatorController.State s = m_Controller != null ? m_Controller.Find(state) : null;
            return s != null && s.length > 0f ? s.length : 1f;
        }

        // Without normalizedTime, playing the current state again leaves it running.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (State == stateName) return;
                normalizedTime = 0f;
            }
            m_State = stateName;
            m_StateTime = normalizedTime * Length(stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(State); }

        bool Holds(RuntimeAnimatorController.Transition t)
        {
            int id = StringToHash(t.parameter);
            float v = GetFloat(id);
            switch (t.condition)
            {
                case RuntimeAnimatorController.Condition.If: return m_Triggers.Contains(id) || v != 0f;
                case RuntimeAnimatorController.Condition.IfNot: return v == 0f;
                case RuntimeAnimatorController.Condition.Equals: return v == t.threshold;
                case RuntimeAnimatorController.Condition.NotEqual: return v != t.threshold;
                case RuntimeAnimatorController.Condition.Greater: return v > t.threshold;
                default: return v < t.threshold;
            }
        }

        void Enter(string state)
        {
            m_State = state;
            m_StateTime = 0f;
        }

        void Update()
        {
            string cur = State;
            m_StateTime += Time.deltaTime * m_Speed;
            if (m_Controller == null) return;
            foreach (RuntimeAnimatorController.Transition t in m_Controller.transitions)
            {
                if (t.from != null ? t.from != cur : t.to == cur) continue;
                if (!Holds(t)) continue;
                m_Triggers.Remove(StringToHash(t.parameter));
                Enter(t.to);
                return;
            }
            RuntimeAnimatorController.State s = m_Controller.Find(cur);
            if (s != null && s.next != null && m_StateTime >= s.length) Enter(s.next);
        }
    }
}
