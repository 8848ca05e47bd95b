/*
 * Lets the user pick a font size from a dropdown of preset sizes or type one in, keeping both
 * controls showing the same size. User edits update fontSize and raise OnSizeChanged, while
 * setting FontSize from code only refreshes the views.
 */
using Jalnolin.Common;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
    public class FontSizeChooser : MonoBehaviour
    {
        [SerializeField]
        private InputField inputField;
        [SerializeField]
        private Dropdown dropdown;

        public float FontSize
        {
            get
            {
                return fontSize;
            }
            set
            {
                fontSize = value;
                updateViews(value);
            }
        }

        private float fontSize;
        public Action<float> OnSizeChanged;

        private void Awake()
        {
            // Index 0 is the custom entry, whose text never parses as a number; the preset sizes
            // follow it, written without decimals.
            dropdown.options.Add(new Dropdown.OptionData("custom".T()));
            foreach (var size in Config.DropdownFontSizes)
            {
                dropdown.options.Add(new Dropdown.OptionData(string.Format("{0:0}", size)));
            }

            inputField.onEndEdit.AddListener(text => textValueChanged(text));
        }

        /// <summary>
        /// Choosing custom changes nothing, and a preset's text is parsed back into the size.
        /// </summary>
        private void dropdownValueChanged(int index)
        {
            if (index > 0)
            {
                fontSize = Single.Parse(dropdown.options[index].text);
                if (OnSizeChanged != null)
                {
                    OnSizeChanged(fontSize);
                }
                updateViews(fontSize);
            }
        }

        /// <summary>
        /// The local fontSize shadows the field only inside try, so the final updateViews gets the
        /// field. That is the clamped new size, or the unchanged old size when the text does not
        /// parse, which resets the text field.
        /// </summary>
        private void textValueChanged(string text)
        {
            try
            {
                float fontSize;
                if (float.TryParse(text, out fontSize))
                {
                    this.fontSize = Mathf.Clamp(fontSize, Config.MinFontSize, Config.MaxFontSize);

                    if (OnSizeChanged != null)
                    {
                        OnSizeChanged(this.fontSize);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarningFormat("Error parsing font size '{0}': {1}", text, e.ToString());
            }

            updateViews(fontSize);
        }

        private void updateViews(float size)
        {
            int index = -1;
            float value;
            foreach (Dropdown.OptionData option in dropdown.options)
            {
                if (float.TryParse(option.text, out value) && value == size)
                {
                    index = dropdown.options.IndexOf(option);
                }
            }

            // Listeners are removed while the dropdown is set from code, so that selection does
            // not loop back into dropdownValueChanged and raise OnSizeChanged. This is the only
            // place the listener is added, so the dropdown reacts to the user only after
            // updateViews has run once. A size such as 15.5 matches no preset and selects custom.
            dropdown.onValueChanged.RemoveAllListeners();
            dropdown.value = index == -1 ? 0 : index;
            inputField.text = string.Format("{0:0}", size);
            dropdown.onValueChanged.AddListener(selected => dropdownValueChanged(selected));
        }
    }
}
