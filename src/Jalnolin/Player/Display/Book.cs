/*
 * Gives access to a displayed book's four page objects, two static and two rotating. It passes
 * next and previous page requests and end-of-turn callbacks to the PageTurnEmulator, and switches
 * between face-up and face-forward poses through one bool animator parameter.
 */
using Jalnolin.Common;
using Jalnolin.Framework;
using Jalnolin.Player.Display;
using UnityEngine;

namespace Jalnolin.Player.Display
{
    public class Book : MonoBehaviour
    {
        /// <summary>
        /// Can be set from outside, but only this class can read it.
        /// </summary>
        public Jalnolin.Framework.Book BookData
        {
            private get;
            set;
        }

        [SerializeField]
        private PageTurnEmulator turnEmulator;

        [SerializeField]
        private Page staticLeftPage, staticRightPage, rotatingLeftPage, rotatingRightPage;

        public Page StaticLeftPage
        {
            get
            {
                return staticLeftPage;
            }
        }

        public Page StaticRightPage
        {
            get
            {
                return staticRightPage;
            }
        }

        public Page RotatingLeftPage
        {
            get
            {
                return rotatingLeftPage;
            }
        }

        public Page RotatingRightPage
        {
            get
            {
                return rotatingRightPage;
            }
        }
        
        /// <summary>
        /// The parameter hash is computed once, so FaceUp and FaceForward pass a hash rather than a
        /// name.
        /// </summary>
        private readonly int FACE_UP_BOOL_ANIM_ID = Animator.StringToHash("FaceUpBool");

        [SerializeField]
        private Animator m_Animator;

        /// <summary>
        /// Reads and writes go straight to the emulator's field, so setting this replaces any
        /// callback already stored there.
        /// </summary>
        public System.Action OnNextPageTurnEnd
        {
            get
            {
                return turnEmulator.OnNextPageTurnEnd;
            }
            set
            {
                turnEmulator.OnNextPageTurnEnd = value;
            }
        }

        public System.Action OnPreviousPageTurnEnd
        {
            get
            {
                return turnEmulator.OnPreviousPageTurnEnd;
            }
            set
            {
                turnEmulator.OnPreviousPageTurnEnd = value;
            }
        }

        public void NextPage()
        {
            turnEmulator.NextPage();
        }

        public void PreviousPage()
        {
            turnEmulator.PreviousPage();
        }

        public void FaceUp() {
            m_Animator.SetBool(FACE_UP_BOOL_ANIM_ID, true);
        }

        public void FaceForward() {
            m_Animator.SetBool(FACE_UP_BOOL_ANIM_ID, false);
        }
    }
}
