// Stands in for Unity's MonoBehaviour: the base of the project's scripts. The engine (Engine.cs) calls their
// messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit) by reflection,
// private ones too; coroutines and Invoke run in the frame loop.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Pending;       // created while a scene or prefab is being built: messages wait for the wiring
        internal bool m_Awoken;
        internal bool m_EnableSent;    // OnEnable sent and OnDisable not yet
        internal bool m_StartQueued;
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.StopCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopAllCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Invoke(this, methodName, time);
        }
    }
}
