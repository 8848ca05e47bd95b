// Stands in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvents holding runtime listeners.
// Invoke calls the listeners present when it starts, in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> m_Listeners = new List<Delegate>();

        internal void Add(Delegate call)
        {
            if (call != null)
                m_Listeners.Add(call);
        }

        internal void Remove(Delegate call)
        {
            int i = m_Listeners.FindLastIndex(d => d.Equals(call));
            if (i >= 0)
                m_Listeners.RemoveAt(i);
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        internal Delegate[] Snapshot() { return m_Listeners.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }

        public void Invoke()
        {
            foreach (Delegate d in Snapshot())
                ((UnityAction)d)();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }

        /// <summary>
        /// Removes only the last-added equal listener, where Unity removes every equal one.
        /// </summary>
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot())
                ((UnityAction<T0>)d)(arg0);
        }
    }

    /// <summary>
    /// Empty here; Unity's version has AddListener, RemoveListener and Invoke.
    /// </summary>
    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
    }
}
