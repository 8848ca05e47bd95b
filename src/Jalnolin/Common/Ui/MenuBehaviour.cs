using UnityEngine;

namespace Jalnolin.Common.Ui
{
    /// <summary>
    /// MenuBehaviour is a type of UI element that can be opened and closed and can receive messaged in via
    /// Prime31's MessageKit library. MenuBehaviours are derived exclusively for UI purposes.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(CanvasGroup))]
    public class MenuBehaviour : MonoBehaviour
    {
        [SerializeField]
        private bool isOpen;

        private Animator animator;

        /// <summary>
        /// Hashed once so parameter lookups avoid string hashing per call.
        /// </summary>
        private readonly int ANIMATOR_ISOPEN_HASH = Animator.StringToHash("IsOpen");
        private CanvasGroup canvasGroup;

        /// <summary>
        /// Gets/Sets if this menu is open or not.
        /// Setting this will trigger this menu's animator to display the menu or dismiss it.
        /// </summary>
        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                isOpen = value;
                // Animator may be missing, but the CanvasGroup is always required.
                if (animator != null)
                {
                    animator.SetBool(ANIMATOR_ISOPEN_HASH, value);
                }
                // A closed menu stops blocking and receiving clicks even while its close animation
                // plays.
                canvasGroup.blocksRaycasts = value;
                canvasGroup.interactable = value;
            }
        }

        /// <summary>
        /// Handles obtaining reference to the Animator.
        /// </summary>
        public virtual void Awake()
        {
            animator = GetComponent<Animator>();
            canvasGroup = GetComponent<CanvasGroup>();
            var rectTransform = GetComponent<RectTransform>();
            // Every menu is snapped to its anchor on Awake, whatever its position in the editor.
            rectTransform.anchoredPosition = Vector2.zero;
        }

        public virtual void Start()
        {
            // Applies the serialized state so the animator and CanvasGroup match it at start.
            IsOpen = isOpen;
        }
    }
}
