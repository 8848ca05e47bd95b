using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace synenex.StateMachine
{
    public class StateMachineException : Exception
    {
        public StateMachineException(string message) : base(message) { }
        public StateMachineException(string message, Exception innerException) : base(message, innerException) { }
        public StateMachineException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Represents the <see cref="StateMachine{T}"/> class.
    /// </summary>
    /// <typeparam name="T">A struct type from where all states will be defined.</typeparam>
    public class StateMachine<T> where T : struct
    {
        /// <summary>
        /// Keyed by each state's State value. AddState throws ArgumentException on a duplicate key.
        /// </summary>
        protected Dictionary<T, IState<T>> map = new Dictionary<T, IState<T>>();

        /// <summary>
        /// Returns default(T) before the first Advance.
        /// </summary>
        public T CurrentState { get { return currentState != null ? currentState.State : default(T); } }
		public bool IsTransitioning { get; private set; }
		public bool ForceStop;

        private IState<T> currentState;
        private IState<T> previousState;
        private MonoBehaviour monoBehaviour;
        private Coroutine runningCoroutine;

        public StateMachine(MonoBehaviour monoBehaviour){
            this.monoBehaviour = monoBehaviour;
        }

        /// <summary>
        /// Add states to the state machine. Each state instance added must have one unique some enum as T.
        /// </summary>
        /// <returns>this</returns>
        /// <param name="instance">An instance of <see cref="IState{T}"/>.</param>
        public StateMachine<T> AddState(IState<T> instance)
        {
            map.Add(instance.State, instance);
            instance.StateMachine = this;

            return this;
        }

        /// <summary>
        /// Advance must be called first, or Update dereferences a null current state; StartFrom
        /// does both.
        /// </summary>
        public void Run(){
            runningCoroutine = monoBehaviour.StartCoroutine(Update());
        }

        public void Stop(){
            if (runningCoroutine != null){
                monoBehaviour.StopCoroutine(runningCoroutine);
                runningCoroutine = null;
            }
        }

        public void StartFrom(T nextState) {
            Advance(nextState);
            Run();
        }

        /// <summary>
        /// Only switches the state and flags the transition. Exit and Enter run on the next pass of
        /// the Update loop. An unregistered state throws KeyNotFoundException.
        /// </summary>
        public void Advance(T nextState){
			IsTransitioning = true;
            if (currentState != null){
                previousState = currentState;
            }

            currentState = map[nextState];
        }

        /// <summary>
        /// Swaps the current and previous states, so a second call returns to where it started.
        /// </summary>
        public void GoBack(){
            if (previousState == null){
                throw new StateMachineException("Tried going back to a null state, but failed miserably.");
            }

            var tempPreviousState = previousState;
            previousState = currentState;
            currentState = tempPreviousState;
            IsTransitioning = true;
        }

        /// <summary>
        /// Each pass first waits for the old state's Exit and the new state's Enter, again while
        /// they ask for another transition, then for the current state's Update. Enter receives the
        /// previous state, or default(T) on the first run. ForceStop is checked only after each Update.
        /// </summary>
        public IEnumerator Update(){
            
            do
            {
                while (IsTransitioning)
                {
                    IsTransitioning = false;
                    if (previousState != null)
                    yield return previousState.Exit(currentState.State);
                    yield return currentState.Enter(previousState != null ? previousState.State : default(T));
                }

                yield return currentState.Update();

            } while (ForceStop != true);
        }

    }
}
