// Stand-in for Unity's animation components (Animator, Animation, AnimationClip, AnimationState):
// they keep the parameters and states the code sets; no curves are evaluated.
// The Animator's controller and clips are art, so the host says what they would do (Unity has no such member):
//   animator.AddTransition(string trigger, string state, float seconds, string animationEvent)
//       when trigger is set, the trigger is used up, the animator enters state, and after seconds of game time
//       animationEvent is sent, as the state's clip would send it, to every script on the animator's object that
//       has such a method (private ones too); null animationEvent: no event. A trigger with no transition stays
//       set, as in Unity. Instantiate copies the transitions.
//   animator.AddEntryState(string state, float seconds, string animationEvent)
//       the controller's default state, for an animator built with its scene: entered at once, and its clip's
//       animationEvent is sent after seconds, as for a transition
//   string animator.CurrentState    the state last entered ("" before any)
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Lists, not dictionaries: Instantiate gives a clone its own copy of lists only.
        private List<int> bools = new List<int>();
        private List<int> triggers = new List<int>();
        private List<AnimatorTransition> transitions = new List<AnimatorTransition>();

        public string CurrentState { get; private set; } = "";

        public static int StringToHash(string name)
        {
            return name.GetHashCode();
        }

        public void SetBool(int id, bool value)
        {
            bools.Remove(id);
            if (value)
                bools.Add(id);
        }

        public void SetTrigger(int id)
        {
            AnimatorTransition transition = transitions.Find(x => StringToHash(x.trigger) == id);
            if (transition == null)
            {
                if (!triggers.Contains(id))
                    triggers.Add(id);
                return;
            }
            triggers.Remove(id);
            Enter(transition);
        }

        private void Enter(AnimatorTransition transition)
        {
            CurrentState = transition.state;
            if (transition.animationEvent == null)
                return;
            foreach (Component component in gameObject.m_Components)
            {
                MonoBehaviour script = component as MonoBehaviour;
                if (script != null && HasMethod(script.GetType(), transition.animationEvent))
                    script.Invoke(transition.animationEvent, transition.seconds);
            }
        }

        private static bool HasMethod(System.Type type, string name)
        {
            for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                if (type.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null) != null)
                    return true;
            return false;
        }

        public void AddEntryState(string state, float seconds, string animationEvent)
        {
            Enter(new AnimatorTransition { state = state, seconds = seconds, animationEvent = animationEvent });
        }

        public void AddTransition(string trigger, string state, float seconds, string animationEvent)
        {
            transitions.Add(new AnimatorTransition { trigger = trigger, state = state, seconds = seconds, animationEvent = animationEvent });
        }
    }

    internal class AnimatorTransition
    {
        public string trigger;
        public string state;
        public float seconds;
        public string animationEvent;
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public sealed class AnimationState
    {
        public float speed { get; set; } = 1f;

        public float time { get; set; }
    }

    public sealed class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationClip clip { get; set; }

        // Only the clip's own state is known.
        public AnimationState this[string name]
        {
            get
            {
                if (clip == null || clip.name != name)
                    return null;
                AnimationState state;
                if (!states.TryGetValue(name, out state))
                {
                    state = new AnimationState();
                    states.Add(name, state);
                }
                return state;
            }
        }

        // Plays the default clip; false when there is none.
        public bool Play()
        {
            return clip != null;
        }
    }
}
