// Stand-in for the Unity engine's coroutine types: YieldInstruction, WaitForSeconds,
// CustomYieldInstruction, AsyncOperation and Coroutine (a handle that another coroutine can yield
// on to wait for it).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>A coroutine yielding one of these waits, frame by frame, while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    /// <summary>A coroutine yielding one of these waits until isDone.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal float m_WaitUntil;
        internal object m_WaitFor;
        internal int m_LastFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Stack.Push(routine); }

        /// <summary>Runs until the next yield that waits; false once finished or stopped.</summary>
        internal bool Step()
        {
            m_LastFrame = Time.frameCount;
            while (!m_Done)
            {
                if (m_WaitUntil > Time.time) return true;
                if (m_WaitFor is Coroutine c && !c.m_Done) return true;
                if (m_WaitFor is AsyncOperation op && !op.isDone) return true;
                m_WaitFor = null;
                var top = m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (System.Exception e) { Debug.LogException(e); m_Done = true; break; }
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) m_Done = true;
                    continue;
                }
                var cur = top.Current;
                if (cur is WaitForSeconds w) { m_WaitUntil = Time.time + w.m_Seconds; return true; }
                if (cur is Coroutine || cur is AsyncOperation) { m_WaitFor = cur; return true; }
                if (cur is IEnumerator nested) { m_Stack.Push(nested); continue; }
                return true;
            }
            return false;
        }
    }
}
