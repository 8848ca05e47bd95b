/*
 * Runs the toolbar popup that edits a shadow's color, softness and offset. Open loads the current
 * values into the color button and the three sliders, and keeps copies of them. Each property
 * raises two callbacks: the Changed callbacks report live values while editing, and the Selected
 * callbacks report the value from Open paired with the new one, so the caller gets a
 * before-and-after pair. Start hands ColorPicker to the color button, so ColorPicker must be
 * assigned before Start runs. Close hides the picker and deactivates the popup.
 */
#region

using System;
using Jalnolin.Common;
using UnityEngine;

#endregion

namespace Jalnolin.Authoring.Ui
{
    public class ShadowOptionsPopup : MonoBehaviour, IToolbarPopup
    {
        #region Fields

        public Action<Color> OnColorChanged;
        public Action<Color, Color> OnColorSelected;

        public Action<float> OnSoftnessChanged;
        public Action<float, float> OnSoftnessSelected;

        public Action<Vector2> OnOffsetChanged;
        public Action<Vector2, Vector2> OnOffsetSelected;

        [SerializeField]
        private bool alwaysOn;
        [SerializeField]
        private FloatSlider xOffsetSlider;
        [SerializeField]
        private FloatSlider yOffsetSlider;
        [SerializeField]
        private FloatSlider softnessSlider;
        [SerializeField]
        private ColorChooserButton colorButton;

        /// <summary>
        /// Holds both offset axes, because each slider changes only one component and the callbacks
        /// report the whole vector.
        /// </summary>
        private Vector2 currentOffset;

        /// <summary>
        /// The old values are captured only in Open and are not updated after a selection. Every
        /// Selected report during one opening therefore pairs the new value with the value from
        /// Open.
        /// </summary>
        private Color oldColor;
        private float oldSoftness;
        private Vector2 oldOffset;

        #endregion

        #region properties

        public ColorPickerWindow ColorPicker
        {
            private get;
            set;
        }

        public bool IsOpen
        {
            get;
            private set;
        }

        public bool IsAlwaysOn
        {
            get
            {
                return this.alwaysOn;
            }
        }

        private void Start()
        {
            // Start runs once, so assigning ColorPicker after this point does not reach the
            // button.
            colorButton.PickerWindow = ColorPicker;
            colorButton.OnOkClicked = onColorSelected;
            colorButton.OnPickerClosed = onColorChanged;
            colorButton.OnColorChanged = onColorChanged;
        }
        #endregion

        #region public methods

        /// <summary>
        /// Opens the popup
        /// </summary>
        /// <param name="currentColor">color that will be displayed by default</param>
        /// <param name="currentSoftness">softness that will be displayed by default</param>
        /// <param name="currentOffset">offset that will be displayed by default</param>
        public void Open(Color currentColor, float currentSoftness, Vector2 currentOffset)
        {
            colorButton.CurrentColor = currentColor;
            this.oldColor = currentColor;

            this.currentOffset = currentOffset;
            this.oldOffset = currentOffset;

            gameObject.SetActive(true);
            IsOpen = true;
            
            xOffsetSlider.Init(currentOffset.x,
                Config.MinShadowOffset,
                Config.MaxShadowOffset,
                value =>
                {
                    // The slider's value is ignored here, and the pair comes from the stored
                    // vectors. Example: opened at (2,3) with x then moved to 5, this reports
                    // ((2,3),(5,3)).
                    onOffsetSelected();
                },
                value =>
                {
                    // The axis is stored before notifying, so OnOffsetChanged receives (5,3)
                    // rather than the previous vector.
                    changeOffsetX(value);
                    onOffsetChanged();
                },
                "error_parsing_shadow_offset_x");

            yOffsetSlider.Init(currentOffset.y,
                Config.MinShadowOffset,
                Config.MaxShadowOffset,
                value =>
                {
                    onOffsetSelected();
                },
                value =>
                {
                    changeOffsetY(value);
                    onOffsetChanged();
                },
                "error_parsing_shadow_offset_y");

            // Stored before Init so the selection lambda below pairs the opening softness with the
            // chosen one.
            oldSoftness = currentSoftness;
            softnessSlider.Init(currentSoftness,
                Config.MinShadowSoftness,
                Config.MaxShadowSoftness,
                value => OnSoftnessSelected(oldSoftness, value),
               OnSoftnessChanged,
                "error_parsing_shadow_softness");
        }

        private void changeOffsetY(float value)
        {
            currentOffset = new Vector2(currentOffset.x, value);
        }

        private void changeOffsetX(float value)
        {
            currentOffset = new Vector2(value, currentOffset.y);
        }

        private void onOffsetSelected()
        {
            if (OnOffsetSelected != null)
            {
                OnOffsetSelected(oldOffset, currentOffset);
            }
        }

        private void onOffsetChanged()
        {
            if (OnOffsetChanged != null)
            {
                OnOffsetChanged(currentOffset);
            }
        }

        private void onColorChanged(Color color)
        {
            if (OnColorChanged != null)
            {
                OnColorChanged(color);
            }
        }

        private void onColorSelected(Color color)
        {
            if(OnColorSelected != null)
            {
                OnColorSelected(oldColor, color);
            }
        }

        public void Close()
        {
            // The picker is a separate window, so it is hidden here and does not stay on screen
            // after the popup closes.
            if(ColorPicker != null)
            {
                ColorPicker.Hide();
            }
            gameObject.SetActive(false);
            IsOpen = false;
        }

        #endregion
    }
}
