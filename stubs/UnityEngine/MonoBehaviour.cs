// Part of the plain stand-in for the Unity engine: MonoBehaviour (messages, coroutines, Invoke by name).
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized]
        internal bool m_Awoken;
        [NonSerialized]
        internal bool m_Started;
        [NonSerialized]
        internal bool m_EnableCalled;

        // Awake once, when the object is first active; OnEnable when enabled on an active object.
        internal void Wake()
        {
            if (m_Destroyed || !gameObject.activeInHierarchy)
            {
                return;
            }
            if (!m_Awoken)
            {
                m_Awoken = true;
                UnityHost.s_Behaviours.Add(this);
                UnityHost.Send(this, "Awake");
                // The app is running: a script hears that it is not paused just after its Awake.
                UnityHost.Send(this, "OnApplicationPause", false);
            }
            if (enabled && !m_EnableCalled && !m_Destroyed && gameObject.activeInHierarchy)
            {
                m_EnableCalled = true;
                UnityHost.Send(this, "OnEnable");
            }
        }

        // Deactivating the object also stops its coroutines; disabling the script does not.
        internal void Disable(bool deactivating)
        {
            if (deactivating)
            {
                StopAllCoroutines();
            }
            if (m_EnableCalled)
            {
                m_EnableCalled = false;
                UnityHost.Send(this, "OnDisable");
            }
        }

        // Runs the routine up to its first yield before returning.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            UnityHost.s_Coroutines.Add(c);
            c.Step();
            return c;
        }

        // Stops the coroutine started with this very enumerator (a new one from the same method stops nothing).
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in UnityHost.s_Coroutines)
            {
                if (c.m_Owner == this && c.m_Routine == routine)
                {
                    c.m_Done = true;
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in UnityHost.s_Coroutines)
            {
                if (c.m_Owner == this)
                {
                    c.m_Done = true;
                }
            }
        }

        // Calls the method of that name (any access) after time seconds of game time.
        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, 0);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            UnityHost.s_Invokes.Add(new UnityHost.Invocation
            {
                owner = this,
                method = methodName,
                due = Time.s_Time + time,
                rate = repeatRate
            });
        }

        public void CancelInvoke(string methodName)
        {
            foreach (UnityHost.Invocation i in UnityHost.s_Invokes)
            {
                if (i.owner == this && i.method == methodName)
                {
                    i.cancelled = true;
                }
            }
        }

        public bool IsInvoking(string methodName)
        {
            return UnityHost.s_Invokes.Exists(i => i.owner == this && i.method == methodName && !i.cancelled);
        }
    }
}
