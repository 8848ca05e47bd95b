using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
    /// <summary>
    /// Abstraction of a 'button' UI element that can has two stats, which alternately change when the button is clicked.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class TwoStateButton : MonoBehaviour
    {
        #region Public Types
        /// <summary>
        /// Delegate used internally by the <see cref="TwoStateButton"/> class.
        /// </summary>
        public delegate void ButtonClickedDelegate();

        /// <summary>
        /// This enum defines two states the button can have.
        /// </summary>
        public enum States
        {
            /// <summary>
            /// The explicit values keep First at zero, which is the field's default in
            /// currentState.
            /// </summary>
            First = 0,
            Second = 1
        }
        #endregion

        #region Inspector Variables
        /// <summary>
        /// Gameobject that is active when the button is in its first state.
        /// </summary>
        [SerializeField] private GameObject firstStateIndicator;

        /// <summary>
        /// Gameobject that is active when the button is in its second state.
        /// </summary>
        [SerializeField] private GameObject secondStateIndicator;
        #endregion

        #region Public Fields
        /// <summary>
        /// Callback triggered when user clicks on button in its first state.
        /// </summary>
        public ButtonClickedDelegate onClickedFirstState;

        /// <summary>
        /// Callback triggered when user clicks on button in its second state.
        /// </summary>
        public ButtonClickedDelegate onClickedSecondState;
        #endregion

        #region Private Fields
        /// <summary>
        /// Reference to the button component.
        /// </summary>
        private Button button;

        /// <summary>
        /// The current state of the button.
        /// </summary>
        private States currentState = States.First;
        #endregion

        #region Internal Methods
        /// <summary>
        /// Sets if the button can be interacted with, or not.
        /// </summary>
        public bool interactable { set { button.interactable = value; } }

        /// <summary>
        /// Gets the current state of the button.
        /// </summary>
        public States CurrentState 
        { 
            get
            {
                return currentState;
            }
            // The indicators are switched here only. Assigning currentState directly would leave
            // them out of step.
            set
            {
                currentState = value;
                // Exactly one indicator is active for either valid state. Other enum values hide
                // both.
                firstStateIndicator.SetActive(value == States.First);
                secondStateIndicator.SetActive(value == States.Second);
            }
        }
        #endregion

        /// <summary>
        /// Initializes the class.
        /// </summary>
        void Awake()
        {
            // A listener is added once per Awake. The click handler never changes the state
            // itself; callbacks decide whether to flip it.
            button = GetComponent<Button>();
            button.onClick.AddListener(onClicked);
            // Uses the property rather than the field so the indicators match the initial state.
            CurrentState = States.First;
        }

        #region Internal Methods
        /// <summary>
        /// Function triggered when the button is clicked.
        /// </summary>
        private void onClicked()
        {
            // Dispatches on the state at click time. A callback that sets CurrentState affects
            // only the next click.
            switch (currentState)
            {
                case States.First:
                    if (onClickedFirstState != null)
                    {
                        onClickedFirstState();
                    }
                    break;
                case States.Second:
                    if (onClickedSecondState != null)
                    {
                        onClickedSecondState();
                    }
                    break;
            }
        }
        #endregion
    }
}
