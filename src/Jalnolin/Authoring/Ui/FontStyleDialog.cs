/*
 * Modal editor for a text style: Open takes a FontStyle and works on the object returned by its
 * Copy, and every control or popup writes into that working style and redraws the TextMeshPro
 * preview. OK hands the working style to the caller's callback, while cancel, close and default
 * only call their callbacks; all of them hide the dialog. Awake wires the controls once and Start
 * fills the font list from FontLibrary. Each Open then reloads the controls, stores new callbacks
 * and reopens the option popups for the new style.
 */
using Jalnolin.Common;
using Jalnolin.Framework;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using FontStyle = Jalnolin.Framework.FontStyle;

namespace Jalnolin.Authoring.Ui
{
    public class FontStyleDialog : MonoBehaviour, IPopupDialog, ICenteredDialog
    {
        #region UI controls
        [SerializeField]
        private Button okButton;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private Button cancelButton;
        [SerializeField]
        private Button defaultButton;

        [Header("Text Options")]

        [SerializeField]
        private Dropdown fontChooser;
        [SerializeField]
        private FontSizeChooser sizeChooser;
        [SerializeField]
        private Toggle boldToggle;
        [SerializeField]
        private Toggle italicsToggle;
        [SerializeField]
        private Toggle underlineToggle;
        [SerializeField]
        private AlignmentChooser alignmentChooser;
        [SerializeField]
        private ColorChooserButton colorButton;

        [Header("Popups")]
        [SerializeField]
        private FloatSliderPopup characterSpacingPopup;
        [SerializeField]
        private FloatSliderPopup lineSpacingPopup;
        [SerializeField]
        private FloatSliderPopup faceSoftnessPopup;
        [SerializeField]
        private OutlineOptionsPopup outlineOptionsPopup;
        [SerializeField]
        private ShadowOptionsPopup shadowOptionsPopup;

        [Header("Misc")]
        [SerializeField]
        private Image previewBackground;
        [SerializeField]
        private TextMeshProUGUI previewText;
        [SerializeField]
        private ColorPickerWindow pickerWindow;
        #endregion

        /// <summary>
        /// The explicit cast throws if the transform is not a RectTransform.
        /// </summary>
        public RectTransform DialogRectTransform
        {
            get
            {
                return (RectTransform)transform;
            }
        }

        #region Member Variables
        /// <summary>
        /// Working style edited by all controls and popups; it is replaced on each Open.
        /// </summary>
        private FontStyle currentStyle;

        private System.Action<FontStyle> onOkClicked;
        private System.Action onDefaultClicked;
        private System.Action onCancelClicked;

        private List<IToolbarPopup> popups;
        #endregion

        #region Member Methods
        /// <summary>
        /// Runs once per object, so listeners are added only once even though the dialog is opened
        /// many times.
        /// </summary>
        private void Awake()
        {
            okButton.onClick.AddListener(okClicked);
            closeButton.onClick.AddListener(cancelClicked);
            cancelButton.onClick.AddListener(cancelClicked);
            defaultButton.onClick.AddListener(defaultClicked);

            // One picker window is shared by the color button and by the shadow and outline
            // popups.
            colorButton.PickerWindow = pickerWindow;
            colorButton.OnPickerClosed += colorPickerClosed;

            shadowOptionsPopup.ColorPicker = pickerWindow;
            outlineOptionsPopup.ColorPicker = pickerWindow;

            addListeners();

            // Popups are collected after the listeners are wired, then closed unless marked
            // always-on; Open reopens the five option popups.
            popups = new List<IToolbarPopup>(GetComponentsInChildren<IToolbarPopup>());
            closePopups();
        }

        private void Start()
        {
            // The preview's initial text is treated as a translation key and replaced by its
            // translation.
            previewText.text = previewText.text.T();

            List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
            foreach (var fontName in FontLibrary.Instance.FontNames)
            {
                options.Add(new Dropdown.OptionData(fontName));
            }

            // Font names are appended after any options the dropdown already has, so updateValues
            // finds a font by matching option text, not by its position in FontNames.
            fontChooser.options.AddRange(options);
        }

        public void Open(FontStyle currentStyle, Action<FontStyle> onOkClicked, Action onDefaultClicked, Action onCancelClicked = null)
        {
            // A style with no font name is replaced wholesale by FontStyle.Default, not just given
            // a default font.
            this.currentStyle = currentStyle.Copy();
            if (string.IsNullOrEmpty(this.currentStyle.FontName))
                this.currentStyle = FontStyle.Default();
            // Controls are loaded before the callbacks are stored. Toggles and choosers set here
            // may raise their change listeners, which write the same values back into the working
            // style.
            updateValues();
            updatePreview();

            this.onOkClicked = onOkClicked;
            this.onDefaultClicked = onDefaultClicked;
            this.onCancelClicked = onCancelClicked;

            // These calls open the popups, rebinding each to the current style.
            openCharacterSpacingPopup();
            openLineSpacingPopup();
            openFaceSoftnessPopup();
            openOutlineOptionsPopup();
            openShadowOptionsPopup();

            // The dialog becomes visible only after the values, callbacks and popups are set up.
            gameObject.SetActive(true);
        }

        private void addListeners()
        {
            fontChooser.onValueChanged.AddListener(changeFont);
            boldToggle.onValueChanged.AddListener(changeBold);
            italicsToggle.onValueChanged.AddListener(changeItalics);
            underlineToggle.onValueChanged.AddListener(changeUnderline);
            sizeChooser.OnSizeChanged += changeSize;
            alignmentChooser.OnAlignmentChanged += changeAlignment;
            colorButton.OnPickerClosed += colorPickerClosed;
            colorButton.OnColorChanged += changeColor;
            colorButton.OnOkClicked += changeColor;
        }

        #region Callbacks
        /// <summary>
        /// FontName receives the display text of the chosen option.
        /// </summary>
        private void changeFont(int index)
        {
            currentStyle.FontName = fontChooser.options[index].text;
            updatePreview();
        }

        private void changeSize(float newSize)
        {
            currentStyle.FontSize = newSize;
            updatePreview();
        }

        private void changeBold(bool bold)
        {
            updateStyle(FontStyles.Bold, bold);
            updatePreview();
        }

        private void changeItalics(bool italics)
        {
            updateStyle(FontStyles.Italic, italics);
            updatePreview();
        }

        private void changeUnderline(bool underline)
        {
            updateStyle(FontStyles.Underline, underline);
            updatePreview();
        }

        private void changeAlignment(TextAlignmentOptions option)
        {
            currentStyle.Alignment = option;
            updatePreview();
        }

        private void changeColor(Color newColor)
        {
            currentStyle.Color = newColor;
            updatePreview();
        }

        /// <summary>
        /// Closing the picker sets the color on the preview text directly rather than through a
        /// full preview update.
        /// </summary>
        private void colorPickerClosed(Color color)
        {
            currentStyle.Color = color;
            previewText.color = color;
        }
        #endregion

        #region Open popups
        private void openShadowOptionsPopup()
        {
            // Handlers are assigned before Open passes in the starting shadow values; each handler
            // writes into the working style and redraws the preview.
            shadowOptionsPopup.OnColorChanged = onShadowColorChanged;
            shadowOptionsPopup.OnSoftnessChanged = onShadowSoftnessChanged;
            shadowOptionsPopup.OnOffsetChanged = onShadowOffsetChanged;
            shadowOptionsPopup.Open(currentStyle.Shadow.Color, currentStyle.Shadow.Softness, currentStyle.Shadow.Offset);
        }

        private void onShadowOffsetChanged(Vector2 offset)
        {
            currentStyle.Shadow.Offset = offset;
            updatePreview();
        }

        private void onShadowSoftnessChanged(float softness)
        {
            currentStyle.Shadow.Softness = softness;
            updatePreview();
        }

        private void onShadowColorChanged(Color color)
        {
            currentStyle.Shadow.Color = color;
            updatePreview();
        }

        private void openOutlineOptionsPopup()
        {
            outlineOptionsPopup.OnColorChanged = onOutlineColorChanged;
            outlineOptionsPopup.OnThicknessChanged = onOutlineThicknessChanged;
            outlineOptionsPopup.Open(currentStyle.Outline.Color, currentStyle.Outline.Thickness);
        }

        private void onOutlineThicknessChanged(float thickness)
        {
            currentStyle.Outline.Thickness = thickness;
            updatePreview();
        }

        private void onOutlineColorChanged(Color color)
        {
            currentStyle.Outline.Color = color;
            updatePreview();
        }

        private void openFaceSoftnessPopup()
        {
            // No commit callback is passed, so only live slider changes reach the style. Config
            // supplies the range, and the last argument names the parse error message.
            faceSoftnessPopup.Open(currentStyle.FaceSoftness, Config.MinFaceSoftness, Config.MaxFaceSoftness, null,
                softness =>
                {
                    currentStyle.FaceSoftness = softness;
                    updatePreview();
                }, "error_parsing_face_softness");
        }

        private void openCharacterSpacingPopup()
        {
            characterSpacingPopup.Open(currentStyle.CharacterSpacing, Config.MinCharacterSpacing, Config.MaxCharacterSpacing, null,
                spacing =>
                {
                    currentStyle.CharacterSpacing = spacing;
                    updatePreview();
                }, "error_parsing_character_spacing");
        }

        private void openLineSpacingPopup()
        {
            lineSpacingPopup.Open(currentStyle.LineSpacing, Config.MinLineSpacing, Config.MaxLineSpacing, null,
                spacing =>
                {
                    currentStyle.LineSpacing = spacing;
                    updatePreview();
                }, "error_parsing_line_spacing");
        }
        #endregion

        #region Button events
        /// <summary>
        /// The callback runs before Hide and receives the working style object itself.
        /// </summary>
        private void okClicked()
        {
            if (onOkClicked != null)
            {
                onOkClicked(currentStyle);
            }

            Hide();
        }

        /// <summary>
        /// The close and cancel buttons share this handler.
        /// </summary>
        private void cancelClicked()
        {
            if (onCancelClicked != null)
            {
                onCancelClicked();
            }

            Hide();
        }

        private void defaultClicked()
        {
            if (onDefaultClicked != null)
            {
                onDefaultClicked();
            }

            Hide();
        }
        #endregion

        private void updatePreview()
        {
            previewText.UpdateTextStyle(currentStyle);
        }

        private void updateValues()
        {
            // FindIndex gives -1 when the style's font is not in the dropdown; RefreshShownValue
            // redraws the caption for the chosen index.
            fontChooser.value = fontChooser.options.FindIndex(x => x.text.Equals(currentStyle.FontName));
            fontChooser.RefreshShownValue();
            sizeChooser.FontSize = currentStyle.FontSize;
            boldToggle.isOn = currentStyle.Style.HasFlag(FontStyles.Bold);
            italicsToggle.isOn = currentStyle.Style.HasFlag(FontStyles.Italic);
            underlineToggle.isOn = currentStyle.Style.HasFlag(FontStyles.Underline);
            alignmentChooser.Value = currentStyle.Alignment;
            colorButton.CurrentColor = currentStyle.Color;
        }

        /// <summary>
        /// Sets or clears one flag and keeps the rest: Bold|Italic with Bold turned off becomes
        /// Italic.
        /// </summary>
        private void updateStyle(FontStyles style, bool value)
        {
            if (value)
            {
                currentStyle.Style |= (style);
            }
            else
            {
                currentStyle.Style &= ~(style);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// No separately held popup is handled here; only the popups collected in Awake are closed,
        /// skipping the current one and any always-on ones.
        /// </summary>
        private void closePopups(IToolbarPopup current = null)
        {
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
        #endregion
    }
}
