/*
 * Provides a numeric field with plus and minus buttons that keeps a float between minValue and
 * maxValue. The buttons and MaxValue go through addAmount, and typed text goes through parseFloat
 * when editing ends. Both clamp the number, store it in value, show it through the Value setter
 * and report it on OnValueChanged. The Value setter and MaxValue are for outside callers, and the
 * Value setter updates the field without raising the callback.
 */
#region

using System;
using Jalnolin.Framework;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Jalnolin.Authoring.Ui
{
    public class PlusMinusInput : MonoBehaviour
    {
        #region fields

        [SerializeField]
        private InputField inputField;
        [SerializeField]
        private Button increaseButton;
        [SerializeField]
        private Button decreaseButton;
        [SerializeField]
        private float minValue;
        /// <summary>
        /// Together with minValue, this is the inclusive clamp range for both button steps and
        /// typed entries.
        /// </summary>
        [SerializeField]
        private float maxValue = 2;
        [SerializeField]
        private float changeStep = 0.1f;

        public Action<float> OnValueChanged;
        /// <summary>
        /// The last accepted number; the text field may show it rounded.
        /// </summary>
        private float value;

        #endregion

        public float MaxValue
        {
            set
            {
                maxValue = value;
                // Adding zero re-clamps the stored value into the new range. For example, value
                // 1.8 with a new maximum of 1.5 becomes 1.5 and is reported.
                addAmount(0);
            }
        }

        public string ParseErrorMessage
        {
            private get;
            set;
        }

        public bool interactable
        {
            set
            {
                inputField.interactable = value;
                increaseButton.interactable = value;
                decreaseButton.interactable = value;
            }
        }

        public float Value
        {
            set
            {
                this.value = value;
                // Shows one decimal place while keeping the full float, so a stored 1.04 is
                // displayed as 1.0.
                inputField.text = string.Format("{0:0.0}", value);
            }
        }

        #region Unity

        private void Awake()
        {
            inputField.onEndEdit.AddListener(parseFloat);
            increaseButton.onClick.AddListener(increaseClicked);
            decreaseButton.onClick.AddListener(decreaseClicked);
            // Enables the field and both buttons when the component wakes.
            interactable = true;
        }

        #endregion

        #region Callbacks

        private void decreaseClicked()
        {
            addAmount(changeStep * -1);
        }

        private void increaseClicked()
        {
            addAmount(changeStep);
        }

        #endregion

        #region Private methods

        private void addAmount(float diff)
        {
            // Example: value 1.95 plus step 0.1 gives 2.05, which clamps to the default maxValue
            // of 2.
            var newValue = Mathf.Clamp(value + diff, minValue, maxValue);

            // The stored value, the text and the callback change together, only when the clamped
            // result differs and a listener is attached.
            if (newValue != value && OnValueChanged != null)
            {
                Value = newValue;
                OnValueChanged(value);
            }
        }

        private void parseFloat(string text)
        {
            float result;

            // float.TryParse reads the text with the current culture's number format. On failure
            // the dialog uses ParseErrorMessage and the stored value stays as it was.
            if (!float.TryParse(text, out result))
            {
                this.ShowErrorDialog(ParseErrorMessage);
                return;
            }
            // Typed text is clamped like the buttons' steps, so an entry outside minValue and
            // maxValue is shown and stored as the nearest of them.
            result = Mathf.Clamp(result, minValue, maxValue);

            // Skips the callback when the clamped number equals the stored value.
            if (result == value)
            {
                // The text is still rewritten so an entry such as "1.00" is shown in the
                // one-decimal format.
                Value = result;
                return;
            }

            Value = result;
            if (OnValueChanged != null)
            {
                OnValueChanged(value);
            }
        }

        #endregion
    }
}
