/*
 * Drives page-turn animations and reports when they start and end. PreviousPage and NextPage call
 * the start callback, then turnPage posts TurnThePage and sets the matching animator trigger
 * unless a turn is already running. At the end of a turn, LeftPageTurned or RightPageTurned clears
 * the busy flag, calls the end callback and posts a turned message.
 */
using Jalnolin.Common;
using UnityEngine;
using UnityEngine.Events;

namespace Jalnolin.Player.Display
{
    [RequireComponent(typeof(Animator))]
    public class PageTurnEmulator : MonoBehaviour
    {
        private readonly int NEXT_PAGE_TURN_TRIGGER = Animator.StringToHash("TurnRightPageTrigger");
        private readonly int PREVIOUS_PAGE_TURN_TRIGGER = Animator.StringToHash("TurnLeftPageTrigger");
        private Animator animator;

        private enum PageDirections { Previous, Next }

        /// <summary>
        /// True from the trigger until a turn-end handler runs; while true, new turns are ignored.
        /// </summary>
        public bool IsPageTurning { get; private set; }

        public System.Action OnPreviousPageTurnStart;
        public System.Action OnNextPageTurnStart;

        public System.Action OnPreviousPageTurnEnd;
        public System.Action OnNextPageTurnEnd;

        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        #region External Animator Accessors

        public void PreviousPage()
        {
            // Start callbacks run before the busy check, so they run even when the turn itself is
            // ignored.
            if (OnPreviousPageTurnStart != null)
            {
                OnPreviousPageTurnStart.Invoke();
            }
            turnPage(PageDirections.Previous);
        }

        public void NextPage()
        {
            if (OnNextPageTurnStart != null)
            {
                OnNextPageTurnStart.Invoke();
            }
            turnPage(PageDirections.Next);
        }

        private void turnPage(PageDirections orientation)
        {
            if (IsPageTurning)
            {
                return;
            }
            IsPageTurning = true;

            // TurnThePage is posted before the trigger is set, carrying the direction as the
            // private enum value.
            this.Post(Events.TurnThePage, orientation);

            switch (orientation)
            {
                case PageDirections.Next:
                    animator.SetTrigger(NEXT_PAGE_TURN_TRIGGER);
                    break;
                case PageDirections.Previous:
                    animator.SetTrigger(PREVIOUS_PAGE_TURN_TRIGGER);
                    break;
            }
        }

        #endregion

        #region Animator Events

        /// <summary>
        /// The busy flag is cleared before the callback, so a callback can start the next turn
        /// right away.
        /// </summary>
        public void LeftPageTurned()
        {
            IsPageTurning = false;
            if (OnPreviousPageTurnEnd != null)
            {
                OnPreviousPageTurnEnd.Invoke();
            }
            this.PostMessage(Events.LeftPageTurned);
        }

        public void RightPageTurned()
        {
            IsPageTurning = false;
            if (OnNextPageTurnEnd != null)
            {
                OnNextPageTurnEnd.Invoke();
            }
            this.PostMessage(Events.RightPageTurned);
        }

        #endregion
    }
}
