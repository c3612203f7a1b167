// Stand-in for UnityEngine.MonoBehaviour: the base of the game's scripts; coroutines, Invoke and print.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        // Runs the routine at once up to its first yield; it goes on in the frames that follow.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_Destroyed || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            m_Coroutines.Add(coroutine);
            Engine.Register(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in m_Coroutines.ToArray())
                if (ReferenceEquals(c.m_Routine, routine)) c.Stop();
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this) routine.Stop();
        }

        // Only coroutines started by name stop this way; none are, so IEnumerator-started ones keep running.
        public void StopCoroutine(string methodName)
        {
        }

        public void StopAllCoroutines()
        {
            foreach (var c in m_Coroutines.ToArray())
                c.Stop();
        }

        public void Invoke(string methodName, float time)
        {
            Engine.ScheduleInvoke(this, methodName, time);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // A yield that waits while keepWaiting is true (checked once a frame); WWW is one.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    // A running coroutine: a stack of enumerators (nested IEnumerators run inside it) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, NextFrame, Seconds, EndOfFrame, Coroutine }

        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        internal bool m_Done;
        internal Wait m_Wait;
        internal int m_ResumeFrame;
        internal float m_ResumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }

        internal bool IsReady(bool endOfFrame)
        {
            if (m_Done || Time.frameCount < m_ResumeFrame) return false;
            switch (m_Wait)
            {
                case Wait.NextFrame: return !endOfFrame;
                case Wait.Seconds: return !endOfFrame && Time.time >= m_ResumeTime;
                case Wait.EndOfFrame: return endOfFrame;
                default: return false;
            }
        }

        internal void Resume()
        {
            m_Wait = Wait.None;
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) Finish();
                    continue;
                }
                var current = top.Current;
                var nested = current as IEnumerator;
                var other = current as Coroutine;
                if (nested != null)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                if (other != null)
                {
                    if (other.m_Done) continue;
                    m_Wait = Wait.Coroutine;
                    other.m_Waiters.Add(this);
                    return;
                }
                var seconds = current as WaitForSeconds;
                if (current is WaitForEndOfFrame)
                {
                    m_Wait = Wait.EndOfFrame;
                    m_ResumeFrame = Engine.InEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                }
                else if (seconds != null)
                {
                    m_Wait = Wait.Seconds;
                    m_ResumeFrame = Time.frameCount + 1;
                    m_ResumeTime = Time.time + seconds.m_Seconds;
                }
                else
                {
                    m_Wait = Wait.NextFrame;
                    m_ResumeFrame = Time.frameCount + 1;
                }
                return;
            }
        }

        private void Finish()
        {
            Stop();
            foreach (var waiter in m_Waiters.ToArray())
                if (!waiter.m_Done && waiter.m_Wait == Wait.Coroutine) waiter.Resume();
            m_Waiters.Clear();
        }

        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }
    }
}
