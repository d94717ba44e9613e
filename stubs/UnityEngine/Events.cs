// Part of the plain stand-in for the Unity engine: UnityEvent and UnityAction.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // A call wired in the editor: a method found by name on the target, with an optional fixed argument.
    // It survives RemoveAllListeners and is copied by Instantiate (the target may be remapped into the clone).
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;

        internal void Invoke(object[] eventArgs)
        {
            if (target == null)
            {
                return;
            }
            object arg = argument ?? (eventArgs.Length > 0 ? eventArgs[0] : null);
            // Picks a method by parameter count alone, trying the other count if none matches, so
            // a one-parameter method can get null; Unity instead matches the argument type stored
            // with the call.
            MethodInfo m = Find(arg != null ? 1 : 0) ?? Find(arg != null ? 0 : 1);
            if (m == null)
            {
                throw new MissingMethodException(target.GetType().Name, methodName);
            }
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        MethodInfo Find(int parameterCount)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == methodName && m.GetParameters().Length == parameterCount)
                    {
                        return m;
                    }
                }
            }
            return null;
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>
        /// Unity offers this only in the editor, through UnityEventTools; here any code can add a
        /// persistent call at run time.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        protected void InvokePersistent(params object[] args)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                call.Invoke(args);
            }
        }
    }

    // Runtime listeners are not serialized: a clone starts without them (made on first AddListener).
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized]
        List<UnityAction> listeners;

        public void AddListener(UnityAction call) => (listeners ??= new List<UnityAction>()).Add(call);
        public void RemoveListener(UnityAction call) => listeners?.Remove(call);
        public void RemoveAllListeners() => listeners?.Clear();

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction call in listeners?.ToArray() ?? Array.Empty<UnityAction>())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized]
        List<UnityAction<T0>> listeners;

        public void AddListener(UnityAction<T0> call) => (listeners ??= new List<UnityAction<T0>>()).Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners?.Remove(call);
        public void RemoveAllListeners() => listeners?.Clear();

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> call in listeners?.ToArray() ?? Array.Empty<UnityAction<T0>>())
            {
                call(arg0);
            }
        }
    }
}
