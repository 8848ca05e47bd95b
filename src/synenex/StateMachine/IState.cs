/*
 * A state keyed by a struct value, whose enter, update and exit steps each return an IEnumerator
 * sequence.
 */
using System.Collections;

namespace synenex.StateMachine
{
    public interface IState<T> where T : struct
    {
        StateMachine<T> StateMachine { set; }

        T State { get; }

        /// <summary>
        /// Receives the state being left.
        /// </summary>
        IEnumerator Enter(T previousState);

        IEnumerator Update();

        IEnumerator Exit(T nextState);
    }
}
