// Stands in for Unity's Coroutine, WaitForSeconds, WaitUntil and WaitForEndOfFrame. A Coroutine is a stack of
// IEnumerators (a yielded IEnumerator or CustomYieldInstruction runs nested in it); Engine.cs steps it each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        internal bool m_Done;
        internal Coroutine m_WaitingOn;        // another coroutine this one waits for
        internal AsyncOperation m_Operation;   // an operation this one waits for
        internal bool m_EndOfFrame;            // waits for the end of the frame
        internal double m_ResumeTime;          // resumes once Time.time reaches this (WaitForSeconds)
        internal int m_ResumeFrame;            // and not before this frame

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }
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

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting { get { return !m_Predicate(); } }
    }
}
