/*
 * Base toolbar for the selected element: it tracks which element is shown and whether it is a
 * dummy, and drives a rotation popup from a toggle. Slider edits in the popup update the rotation
 * live, and a committed edit becomes an undoable RotateElementAction. For a dummy element, changes
 * go out as an event instead of touching the element. Subclasses extend UpdateValues and reuse
 * closePopups.
 */
using Prime31.MessageKitLite;
using Jalnolin.Authoring.Actions;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
    public class ElementToolbar : MonoBehaviour
    {
        #region Constants & Definitions
        private const float ROTATION_MIN_VALUE = -180f;
        private const float ROTATION_MAX_VALUE = 180f;
        #endregion

        #region Member Variables
        [Header("Element Options")]
        [SerializeField]
        private Toggle rotateToggle;
        [SerializeField]
        private FloatSliderPopup rotationPopup;
        [SerializeField]
        protected ColorPickerWindow colorPicker;

        protected Element element;
        private System.Collections.Generic.List<IToolbarPopup> popups;
        private bool isDummy;
        #endregion

        protected virtual void Awake()
        {
            rotateToggle.onValueChanged.AddListener(toggleRotateWindow);
            popups = new System.Collections.Generic.List<IToolbarPopup>(GetComponentsInChildren<IToolbarPopup>());
            closePopups();
        }

        /// <summary>
        /// Switching to a different element closes the popups and turns the rotate toggle off,
        /// which through its listener also closes the rotation popup. Reselecting the same element
        /// leaves them open.
        /// </summary>
        public virtual void UpdateValues(Element element, bool isDummy = false)
        {
            if (this.element != element)
            {
                closePopups();
                rotateToggle.isOn = false;
            }

            this.element = element;
            this.isDummy = isDummy;
        }

        private void toggleRotateWindow(bool isOn)
        {
            if (isOn)
            {
                rotationPopup.Open(element.Rotation, ROTATION_MIN_VALUE, ROTATION_MAX_VALUE, 
                    onRotationPropertyChanged, onRotationValueChanged, "error_parsing_rotation");
            }
            else
            {
                rotationPopup.Close();
            }
        }

        /// <summary>
        /// The slider passes the value committed before this edit, so the action receives the old
        /// rotation while the element already holds the new one from onRotationValueChanged.
        /// </summary>
        private void onRotationPropertyChanged(float rotation)
        {
            if (!isDummy)
            {
                this.PostAction(new RotateElementAction(element, rotation));
            }
        }

        private void onRotationValueChanged(float rotation)
        {
            if (isDummy)
            {
                this.Post(Events.DummyElementRotated, element, rotation);
            }
            else
            {
                element.Rotation = rotation;
            }
        }

        /// <summary>
        /// The rotation popup is handled on its own and is closed even if it is always-on. The
        /// other popups collected in Awake are closed unless they are current or always-on; before
        /// Awake fills the list, only the rotation popup closes.
        /// </summary>
        protected void closePopups(IToolbarPopup current = null)
        {
            if (rotationPopup != current)
            {
                rotationPopup.Close();
            }

            if (popups == null)
            {
                return;
            }

            popups.ForEach(x =>
            {
                if (x != current && !x.IsAlwaysOn)
                {
                    x.Close();
                }
            });
        }
    }
}
