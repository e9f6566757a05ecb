// Stand-in for Unity's Animator, AnimatorStateInfo, RuntimeAnimatorController and StateMachineBehaviour
// (UnityEngine.AnimationModule): a small state machine run by a controller asset (parameters, states with a
// length and attached StateMachineBehaviours, transitions on bool conditions or exit time). No clip is sampled.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity also has a mode that steps the animator with physics; only these two exist here.
    /// </summary>
    public enum AnimatorUpdateMode
    {
        Normal = 0,
        UnscaledTime = 2
    }

    // The controller asset. In Resources: {"type": "RuntimeAnimatorController", "parameters": [...],
    // "defaultState": "...", "states": [...], "transitions": [...]}.
    public class RuntimeAnimatorController : Object
    {
        [Serializable]
        public class Parameter
        {
            public string name = "";
            /// <summary>
            /// Unity parameters may also be Float or Trigger; this stub knows only Bool and Int.
            /// </summary>
            public string type = "Bool"; // Bool or Int
            public bool defaultBool;
            public int defaultInt;
        }

        [Serializable]
        public class State
        {
            public string name = "";
            public float length;
            public bool loop;
            public List<string> behaviours = new List<string>();
        }

        [Serializable]
        public class Condition
        {
            public string parameter = "";
            public bool value = true;
        }

        [Serializable]
        public class Transition
        {
            public string from = ""; // a state name or "Any"
            public string to = "";
            public bool hasExitTime;
            public float exitTime = 1f;
            public List<Condition> conditions = new List<Condition>();
        }

        public List<Parameter> parameters = new List<Parameter>();
        public List<State> states = new List<State>();
        public string defaultState = "";
        public List<Transition> transitions = new List<Transition>();

        internal State FindState(string stateName)
        {
            return states.Find(s => s.name == stateName);
        }
    }

    /// <summary>
    /// Carries only normalizedTime; Unity's AnimatorStateInfo also gives the state's hash, length,
    /// loop flag and more.
    /// </summary>
    public struct AnimatorStateInfo
    {
        readonly string stateName;
        readonly float stateLength;
        readonly float time;

        internal AnimatorStateInfo(string stateName, float stateLength, float time)
        {
            this.stateName = stateName;
            this.stateLength = stateLength;
            this.time = time;
        }

        public float normalizedTime
        {
            get { return stateLength > 0f ? time / stateLength : (stateName != null ? 1f : 0f); }
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        /// <summary>
        /// Never called by this stub, which has no sub-state machines.
        /// </summary>
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
        {
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorUpdateMode updateMode = AnimatorUpdateMode.Normal;

        // Play state; not copied by Instantiate (a copy starts from its default state).
        class Runtime
        {
            public RuntimeAnimatorController bound;
            public int bindVersion;
            public readonly Dictionary<string, object> values = new Dictionary<string, object>();
            public readonly Dictionary<string, List<StateMachineBehaviour>> behaviours = new Dictionary<string, List<StateMachineBehaviour>>();
            public RuntimeAnimatorController.State current;
            public float stateTime;
            public string pendingState;
            public float pendingTime;
        }

        readonly Runtime r = new Runtime();

        static readonly Dictionary<string, Type> behaviourTypes = new Dictionary<string, Type>();

        public bool isInitialized
        {
            get { return runtimeAnimatorController != null && awoken && gameObject.activeInHierarchy; }
        }

        public bool GetBool(string name)
        {
            return Get(name) is bool b && b;
        }

        public void SetBool(string name, bool value)
        {
            Set(name, value);
        }

        public void SetInteger(string name, int value)
        {
            Set(name, value);
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        /// <summary>
        /// The layer argument is ignored; there is only one layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (!Bind())
            {
                return;
            }
            if (r.bound.FindState(stateName) == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found");
                return;
            }
            r.pendingState = stateName;
            r.pendingTime = float.IsInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        // Back to the default state with default parameter values; no state callbacks run.
        public void Rebind()
        {
            r.bound = null;
            Bind();
        }

        object Get(string name)
        {
            if (!Bind())
            {
                return null;
            }
            object value;
            r.values.TryGetValue(name, out value);
            return value;
        }

        void Set(string name, object value)
        {
            if (!Bind())
            {
                return;
            }
            if (!r.values.ContainsKey(name))
            {
                Debug.LogWarning("Parameter '" + name + "' does not exist.");
                return;
            }
            r.values[name] = value;
        }

        bool Bind()
        {
            if (runtimeAnimatorController == null)
            {
                return false;
            }
            if (r.bound != runtimeAnimatorController)
            {
                r.bound = runtimeAnimatorController;
                r.bindVersion++;
                r.values.Clear();
                r.behaviours.Clear();
                foreach (RuntimeAnimatorController.Parameter p in r.bound.parameters)
                {
                    r.values[p.name] = p.type == "Int" ? (object)p.defaultInt : p.defaultBool;
                }
                r.current = null;
                r.stateTime = 0f;
                r.pendingState = null;
            }
            return true;
        }

        // Unity resets an Animator whose GameObject is deactivated.
        void OnDisable()
        {
            if (!gameObject.activeInHierarchy)
            {
                r.bound = null;
            }
        }

        AnimatorStateInfo Info()
        {
            return new AnimatorStateInfo(r.current.name, r.current.length, r.stateTime);
        }

        protected internal override void EngineUpdate()
        {
            if (!Bind())
            {
                return;
            }
            int version = r.bindVersion;
            if (r.pendingState != null)
            {
                RuntimeAnimatorController.State target = r.bound.FindState(r.pendingState);
                r.pendingState = null;
                Enter(target, r.pendingTime * target.length);
                return;
            }
            if (r.current == null)
            {
                RuntimeAnimatorController.State first = r.bound.FindState(r.bound.defaultState);
                if (first == null && r.bound.states.Count > 0)
                {
                    first = r.bound.states[0];
                }
                Enter(first, 0f);
                if (version != r.bindVersion || r.bound == null || r.current == null)
                {
                    return;
                }
            }
            else
            {
                r.stateTime += updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            }
            RuntimeAnimatorController.Transition transition = FindTransition();
            if (transition != null)
            {
                // The switch is instant; Unity's transition duration and blending between states
                // are not modelled.
                Enter(r.bound.FindState(transition.to), 0f);
                return;
            }
            foreach (StateMachineBehaviour b in BehavioursOf(r.current))
            {
                b.OnStateUpdate(this, Info(), 0);
                if (version != r.bindVersion || r.bound == null)
                {
                    return;
                }
            }
        }

        void Enter(RuntimeAnimatorController.State state, float time)
        {
            int version = r.bindVersion;
            if (r.current != null)
            {
                foreach (StateMachineBehaviour b in BehavioursOf(r.current))
                {
                    b.OnStateExit(this, Info(), 0);
                    if (version != r.bindVersion || r.bound == null)
                    {
                        return;
                    }
                }
            }
            r.current = state;
            r.stateTime = time;
            if (state == null)
            {
                return;
            }
            foreach (StateMachineBehaviour b in BehavioursOf(state))
            {
                b.OnStateEnter(this, Info(), 0);
                if (version != r.bindVersion || r.bound == null)
                {
                    return;
                }
            }
        }

        RuntimeAnimatorController.Transition FindTransition()
        {
            float normalized = Info().normalizedTime;
            foreach (bool any in new[] { true, false })
            {
                foreach (RuntimeAnimatorController.Transition t in r.bound.transitions)
                {
                    // Any-state transitions into the current state are skipped, whereas Unity's
                    // default lets an Any State transition re-enter the same state.
                    if (any != (t.from == "Any") || (!any && t.from != r.current.name) || (any && t.to == r.current.name))
                    {
                        continue;
                    }
                    if (t.hasExitTime && normalized < t.exitTime)
                    {
                        continue;
                    }
                    // Only bool parameters can satisfy a condition, compared for equality; Unity's
                    // Int, Float and Trigger conditions with their comparison modes are not
                    // modelled.
                    if (t.conditions.TrueForAll(c => r.values.TryGetValue(c.parameter, out object v) && v is bool b && b == c.value)
                        && r.bound.FindState(t.to) != null)
                    {
                        return t;
                    }
                }
            }
            return null;
        }

        List<StateMachineBehaviour> BehavioursOf(RuntimeAnimatorController.State state)
        {
            List<StateMachineBehaviour> list;
            if (r.behaviours.TryGetValue(state.name, out list))
            {
                return list;
            }
            list = new List<StateMachineBehaviour>();
            foreach (string typeName in state.behaviours)
            {
                Type type = FindBehaviourType(typeName);
                if (type == null)
                {
                    Debug.LogWarning("Animator: StateMachineBehaviour class '" + typeName + "' not found");
                    continue;
                }
                list.Add((StateMachineBehaviour)ScriptableObject.CreateInstance(type));
            }
            r.behaviours[state.name] = list;
            return list;
        }

        static Type FindBehaviourType(string typeName)
        {
            Type type;
            if (behaviourTypes.TryGetValue(typeName, out type))
            {
                return type;
            }
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(typeName);
                if (type != null && typeof(StateMachineBehaviour).IsAssignableFrom(type))
                {
                    break;
                }
                type = null;
            }
            behaviourTypes[typeName] = type;
            return type;
        }
    }
}
