// Stand-in for UnityEngine.Events: UnityEvent keeps persistent listeners as data (target object and
// method name, with an optional fixed argument), so Instantiate points a copied listener at the
// copied target, and runtime listeners added by code. Invoke calls the persistent ones, then the
// runtime ones.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
        public bool hasArgument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>The stand-in's own: what the editor stores when a listener is wired in the inspector.</summary>
        public void AddPersistentListener(UnityAction call) { Add(call, null, false); }
        /// <summary>The stand-in's own: a persistent listener with a fixed argument.</summary>
        public void AddPersistentListener<T>(UnityAction<T> call, T argument) { Add(call, argument, true); }

        protected void Add(Delegate call, object argument, bool hasArgument)
        {
            m_PersistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name, argument = argument, hasArgument = hasArgument });
        }

        protected void InvokePersistent(object dynamicArgument, bool hasDynamic)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.target == null) continue;
                object[] args = call.hasArgument ? new[] { call.argument } : hasDynamic ? new[] { dynamicArgument } : new object[0];
                MethodInfo m = null;
                for (Type t = call.target.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == call.methodName && x.GetParameters().Length == args.Length);
                if (m != null) m.Invoke(call.target, args);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        UnityAction calls;
        public void AddListener(UnityAction call) { calls += call; }
        public void Invoke()
        {
            InvokePersistent(null, false);
            if (calls != null) calls();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        UnityAction<T0> calls;
        /// <summary>The stand-in's own: a persistent listener that takes the event's argument.</summary>
        public void AddPersistentListener(UnityAction<T0> call) { Add(call, null, false); }
        public void AddListener(UnityAction<T0> call) { calls += call; }
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0, true);
            if (calls != null) calls(arg0);
        }
    }
}
