// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityEvent<T0>, UnityAction, UnityEventCallState):
// runtime listeners of UnityEvent (AddListener/RemoveAllListeners) and persistent calls (what the inspector binds:
// a target object and a method name), invoked persistent first, then runtime.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Unity also has EditorAndRuntime (1); this stub has only Off and RuntimeOnly.
    /// </summary>
    public enum UnityEventCallState
    {
        Off = 0,
        RuntimeOnly = 2
    }

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        // The inspector's static argument for the call (null: the event's own arguments).
        public string argument;
        public UnityEventCallState callState = UnityEventCallState.RuntimeOnly;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        internal readonly List<Delegate> runtimeCalls = new List<Delegate>();

        public int GetPersistentEventCount()
        {
            return m_PersistentCalls.Count;
        }

        public Object GetPersistentTarget(int index)
        {
            return m_PersistentCalls[index].target;
        }

        public string GetPersistentMethodName(int index)
        {
            return m_PersistentCalls[index].methodName;
        }

        public void SetPersistentListenerState(int index, UnityEventCallState state)
        {
            m_PersistentCalls[index].callState = state;
        }

        // Stand-in addition: what the inspector does when it binds a handler (used by scene set-up in the host).
        public void AddPersistentListener(Object target, string methodName, string argument = null)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        public void RemoveAllListeners()
        {
            runtimeCalls.Clear();
        }

        // Calls the enabled persistent calls (the runtime listeners follow, in the typed Invoke of the subclass).
        protected void InvokePersistent(object[] args)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.callState == UnityEventCallState.Off || call.target == null || string.IsNullOrEmpty(call.methodName))
                {
                    continue;
                }
                object[] callArgs = call.argument != null ? new object[] { call.argument } : (object[])args.Clone();
                MethodInfo method = FindMethod(call.target.GetType(), call.methodName, callArgs.Length);
                if (method == null && callArgs.Length > 0)
                {
                    callArgs = new object[0];
                    method = FindMethod(call.target.GetType(), call.methodName, 0);
                }
                if (method == null)
                {
                    Debug.LogError("Invalid method data for " + call.target.GetType().Name + "." + call.methodName);
                    continue;
                }
                ParameterInfo[] ps = method.GetParameters();
                for (int i = 0; i < ps.Length; i++)
                {
                    if (callArgs[i] != null && !ps[i].ParameterType.IsInstanceOfType(callArgs[i]))
                    {
                        // The inspector's argument arrives as a string and is converted with
                        // Convert.ChangeType, unlike Unity, which stores typed arguments for
                        // persistent calls.
                        callArgs[i] = Convert.ChangeType(callArgs[i], ps[i].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                try
                {
                    method.Invoke(call.target, callArgs);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount)
                    {
                        return m;
                    }
                }
            }
            return null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            runtimeCalls.Add(call);
        }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (Delegate d in runtimeCalls.ToArray())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>
        /// Only persistent calls run here, and this stub has no typed AddListener, unlike Unity's
        /// UnityEvent&lt;T0&gt;, whose Invoke also calls its runtime listeners.
        /// </summary>
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
        }
    }
}
