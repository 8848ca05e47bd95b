/*
 * Pairs a UI slider with a text field for editing one float within a range. Live changes are
 * reported through onValueChanged and committed changes through onPropertyChanged. Init must be
 * called before use, since it sets the range, the callbacks and the shown value. Slider moves and
 * typed text both go through sliderChanged and updateView, so the two controls agree: newValue
 * tracks what is shown, while oldValue is the last committed value.
 */
using Jalnolin.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
    public class FloatSlider : MonoBehaviour
    {
        [SerializeField]
        private InputField textInput;
        [SerializeField]
        private Slider slider;

        private float minValue
        {
            set
            {
                slider.minValue = value;
            }
            get
            {
                return slider.minValue;
            }
        }

        private float maxValue
        {
            set
            {
                slider.maxValue = value;
            }
            get
            {
                return slider.maxValue;
            }
        }

        private System.Action<float> onPropertyChanged;
        private System.Action<float> onValueChanged;

        private float oldValue;
        private float newValue;

        private string errorName;

        private void Awake()
        {
            slider.onValueChanged.AddListener(sliderChanged);
            textInput.onEndEdit.AddListener(textChanged);
        }

        /// <summary>
        /// Callbacks are dropped when the object is disabled, so a closed popup stops notifying its
        /// previous owner; Init sets them again.
        /// </summary>
        private void OnDisable()
        {
            onPropertyChanged = null;
            onValueChanged = null;
        }

        public void Init(float currentValue, float minValue, float maxValue, System.Action<float> onPropertyChanged, 
            System.Action<float> onValueChanged, string errorName)
        {
            this.oldValue = currentValue;
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.onPropertyChanged = onPropertyChanged;
            this.onValueChanged = onValueChanged;
            this.errorName = errorName;

            updateView(currentValue);
        }

        /// <summary>
        /// Commits the shown value: it becomes the fallback for bad text input, and the value
        /// committed before it is passed to onPropertyChanged.
        /// </summary>
        public void RegisterPropertyChange()
        {
            float previousValue = oldValue;
            oldValue = newValue;
            if (onPropertyChanged != null)
            {
                onPropertyChanged(previousValue);
            }
        }

        /// <summary>
        /// Bad text shows the error named at Init and falls back to the last committed value. The
        /// result is then clamped, shown, reported live and committed in one step; for example,
        /// with a range of -180 to 180 the text 200 becomes 180.
        /// </summary>
        private void textChanged(string text)
        {
            float value;
            if (!float.TryParse(text, out value))
            {
                ErrorDialogExtensions.ShowErrorDialog(this, errorName.T(), null);
                value = oldValue;
            }

            value = Mathf.Clamp(value, minValue, maxValue);

            sliderChanged(value);
            RegisterPropertyChange();
        }

        private void sliderChanged(float value)
        {
            if (onValueChanged != null)
            {
                onValueChanged(value);
            }

            updateView(value);
        }

        /// <summary>
        /// A value of 12.34 shows as 12.3 in the text field, with the current culture's decimal
        /// separator, while the slider keeps 12.34.
        /// </summary>
        private void updateView(float newValue)
        {
            // Display float up to one digit.
            slider.value = newValue;
            textInput.text = newValue.ToString("0.0");
            this.newValue = newValue;
        }
    }
}
