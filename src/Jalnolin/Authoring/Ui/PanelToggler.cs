/*
 * Drives an open or closed panel through the Animator's IsOpen bool, with a button that flips it.
 * The setter writes to the animator only once Awake has fetched it, so Awake reapplies the
 * serialized value to bring the animator in line.
 */
namespace Jalnolin.Authoring.Ui
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Animator))]
    public class PanelToggler : MonoBehaviour
    {
        [SerializeField]
        private Button toggleButton;

        [SerializeField]
        private bool isOpen = true;

        private Animator animator;

        /// <summary>
        /// Hashed once, so each SetBool skips the string lookup.
        /// </summary>
        private readonly int ANIMATOR_ISOPEN_PARAMETER = Animator.StringToHash("IsOpen");

        public bool IsOpen
        {
            get
            {
                return this.isOpen;
            }
            set
            {
                this.isOpen = value;

                if (this.animator != null)
                {
                    this.animator.SetBool(this.ANIMATOR_ISOPEN_PARAMETER, this.isOpen);
                }
            }
        }

        public void Awake()
        {
            this.animator = this.GetComponent<Animator>();
            this.IsOpen = isOpen;
            this.toggleButton.onClick.AddListener(this.Toggle);
        }

        public void Toggle()
        {
            this.IsOpen = !this.IsOpen;
        }
    }
}
