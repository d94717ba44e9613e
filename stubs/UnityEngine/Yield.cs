// Part of the plain stand-in for the Unity engine: coroutines and what they yield (WaitForSeconds, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // Game-time seconds; the instance may be yielded again, each yield waits afresh.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>
    /// Only isDone and progress exist in this stub, and only code inside the stub can set them;
    /// Unity's AsyncOperation also offers allowSceneActivation, priority and a completed event,
    /// which this stub lacks.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    // A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        object m_Wait;
        int m_WaitFrame;
        double m_WaitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }

        // Resumed in a later frame once what it yielded is over.
        internal bool Ready
        {
            get
            {
                if (Time.frameCount <= m_WaitFrame)
                {
                    return false;
                }
                switch (m_Wait)
                {
                    case WaitForSeconds _:
                        return Time.s_Time >= m_WaitUntil - 1e-6;
                    case AsyncOperation op:
                        return op.isDone;
                    case Coroutine c:
                        return c.m_Done;
                    default:
                        return true;
                }
            }
        }

        internal void Step()
        {
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    m_Done = true;
                    return;
                }
                if (m_Done)
                {
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    m_Done = m_Stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = top.Current;
                m_WaitFrame = Time.frameCount;
                if (m_Wait is WaitForSeconds w)
                {
                    m_WaitUntil = Time.s_Time + w.m_Seconds;
                }
                return;
            }
        }
    }
}
