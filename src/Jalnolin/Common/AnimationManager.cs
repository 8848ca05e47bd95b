/*
 * Runs tweens through iTween from one scene-wide instance and passes their start and end on to
 * caller callbacks. AnimateElement gives each request a unique name and stores its callbacks under
 * that name in actionsMap. It then starts one ValueTo tween for each property whose range changes,
 * and all of them share the name. iTween reports start and completion to animationStarted and
 * animationEnded on this object, with the name as parameter. The animated element receives the
 * values each frame through its TweenPosition, TweenRotation or TweenSize methods.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Jalnolin.Common
{
    public class AnimationManager : MonoBehaviour
    {
        /// <summary>
        /// HasDiff decides whether AnimateElement starts a tween for this property, so equal ends,
        /// including two default zero vectors, start none.
        /// </summary>
        public struct Vector3Range
        {
            public Vector3 From;
            public Vector3 To;
            public bool HasDiff { get { return From != To; } }
        }

        public struct FloatRange
        {
            public float From;
            public float To;
            public bool HasDiff { get { return From != To; } }
        }

        /// <summary>
        /// This is a class, so clearing OnStart through the dictionary entry changes the stored
        /// pair itself.
        /// </summary>
        public class ActionPair
        {
            public Action OnStart;
            public Action OnEnd;

            public ActionPair(Action onStart, Action onEnd)
            {
                OnStart = onStart;
                OnEnd = onEnd;
            }
        }

        /// <summary>
        /// Duration and Delay apply to every property tween started for one request.
        /// </summary>
        public struct AnimationData
        {
            public Vector3Range Position;
            public Vector3Range Size;
            public FloatRange Rotation;

            public float Duration;
            public float Delay;
        }

        /// <summary>
        /// Keyed by tween name; AnimateElement adds an entry for each call, and the first end
        /// callback for that name removes it.
        /// </summary>
        private Dictionary<string, ActionPair> actionsMap;
        private List<string> runningAminations = new List<string>();

        /// <summary>
        /// Starts at -1 so that the pre-increment in nextTweenName makes the first name "tween-0".
        /// </summary>
        private int tweenCounter = -1;

        public static AnimationManager Instance { get; private set; }

        /// <summary>
        /// A second instance destroys only its own component and leaves the first one as Instance.
        /// </summary>
        private void Awake()
        {
            if (Instance != null)
            {
				Destroy (this);
				return;
            }
            Instance = this;
            actionsMap = new Dictionary<string, ActionPair>();
        }

        /// <summary>
        /// Returns the shared tween name, which StopAnimation accepts. When no range differs, no
        /// tween starts and neither callback runs.
        /// </summary>
        public string AnimateElement(GameObject element, AnimationData data, Action onEnd = null, Action onStart = null)
        {
            string tweenName = nextTweenName();
            actionsMap.Add(tweenName, new ActionPair(onStart, onEnd));

            // The table is built once. Each property block below overwrites from, to and onupdate
            // before its ValueTo call, while the name and the callback targets stay the same.
            Hashtable ht = iTween.Hash(
                "name", tweenName,
                "time", data.Duration,
                "delay", data.Delay,
                "onstart", "animationStarted",
                "onstarttarget", gameObject,
                "onstartparams", tweenName,
                "onupdatetarget", element,
                "oncomplete", "animationEnded",
                "oncompletetarget", gameObject,
                "oncompleteparams", tweenName,
                "from", null,
                "to", null,
                "onupdate", string.Empty
            );

            if (data.Position.HasDiff)
            {
                ht["from"] = data.Position.From;
                ht["to"] = data.Position.To;
                ht["onupdate"] = "TweenPosition";
                iTween.ValueTo(element, ht);
            }

            // When several properties change, each tween fires its own start and complete events
            // under the same name. OnStart still runs once, and OnEnd runs when the first of them
            // completes.
            if (data.Rotation.HasDiff)
            {
                ht["from"] = data.Rotation.From;
                ht["to"] = data.Rotation.To;
                ht["onupdate"] = "TweenRotation";
                iTween.ValueTo(element, ht);
            }

            if (data.Size.HasDiff)
            {
                ht["from"] = data.Size.From;
                ht["to"] = data.Size.To;
                ht["onupdate"] = "TweenSize";
                iTween.ValueTo(element, ht);
            }

            return tweenName;
        }

        /// <summary>
        /// Stops every tween carrying this name, which covers all property tweens from one
        /// AnimateElement call.
        /// </summary>
        public void StopAnimation(string name)
        {
            iTween.StopByName(name);
        }

        /// <summary>
        /// Called once for each property tween, so a name can be added to runningAminations more
        /// than once.
        /// </summary>
        private void animationStarted(string tweenName)
        {
            runningAminations.Add(tweenName);

            if (!actionsMap.ContainsKey(tweenName)) { return; }

            if (actionsMap[tweenName].OnStart != null)
            {
                actionsMap[tweenName].OnStart.Invoke();
                // Cleared so the start events of the other property tweens sharing this name do
                // not run it again.
                actionsMap[tweenName].OnStart = null;
            }
        }

        private void animationEnded(string tweenName)
        {
            runningAminations.Remove(tweenName);

            if (!actionsMap.ContainsKey(tweenName)) { return; }

            if (actionsMap[tweenName].OnEnd != null)
            {
                actionsMap[tweenName].OnEnd.Invoke();
            }

            // Once the entry is removed, completions of the remaining tweens with this name return
            // at the ContainsKey check.
            actionsMap.Remove(tweenName);
        }

        /// <summary>
        /// Names stay unique for the life of this instance because the counter only increases.
        /// </summary>
        private string nextTweenName()
        {
            return string.Format("tween-{0}", ++tweenCounter);
        }

    }
}
