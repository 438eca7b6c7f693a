// Stand-in for the Unity engine's coroutines: Coroutine, YieldInstruction and WaitForSeconds.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>A running routine: it resumes once a frame after `yield return null`, after WaitForSeconds of game
    /// time, or when an inner coroutine it yields has finished.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal bool m_Done;
        int m_WaitFrame;
        float m_ResumeAt = float.NegativeInfinity;
        Coroutine m_WaitingOn, m_Waiter;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }

        internal bool ready
        {
            get
            {
                if (m_Done || m_WaitingOn != null)
                    return false;
                return Time.frameCount > m_WaitFrame && Time.time >= m_ResumeAt;
            }
        }

        internal void Advance()
        {
            m_WaitingOn = null;
            m_ResumeAt = float.NegativeInfinity;
            while (!m_Done)
            {
                object current;
                try
                {
                    if (!m_Routine.MoveNext())
                    {
                        Stop();
                        return;
                    }
                    current = m_Routine.Current;
                }
                catch (Exception e)
                {
                    EngineLoop.Report(e);
                    Stop();
                    return;
                }
                m_WaitFrame = Time.frameCount;
                if (current is WaitForSeconds wait)
                {
                    m_ResumeAt = Time.time + wait.m_Seconds;
                    return;
                }
                Coroutine inner = current as Coroutine;
                if (inner == null && current is IEnumerator routine)
                    inner = m_Owner.StartCoroutine(routine);
                if (inner != null)
                {
                    if (inner.m_Done)
                        continue;
                    inner.m_Waiter = this;
                    m_WaitingOn = inner;
                }
                return;
            }
        }

        /// <summary>Ends the routine; a coroutine waiting on it goes on.</summary>
        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
            Coroutine waiter = m_Waiter;
            m_Waiter = null;
            if (waiter != null && !waiter.m_Done)
                waiter.Advance();
        }
    }
}
