// Stands in for Unity's yield instructions. The coroutine scheduler (Engine.cs) waits on each:
// an AsyncOperation until isDone, a CustomYieldInstruction while keepWaiting.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public virtual void Reset() { }
    }
}
