// Stand-in for Unity's animation components (Animator, Animation, AnimationClip, AnimationState):
// they keep the parameters and states the code sets; no curves are evaluated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly HashSet<int> triggers = new HashSet<int>();

        public static int StringToHash(string name)
        {
            return name.GetHashCode();
        }

        public void SetBool(int id, bool value)
        {
            bools[id] = value;
        }

        public void SetTrigger(int id)
        {
            triggers.Add(id);
        }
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
