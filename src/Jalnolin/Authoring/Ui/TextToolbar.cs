/*
 * Shows the formatting of the selected text element in a toolbar and turns each control change
 * into an action plus a direct change to its Text component. UpdateValues runs on every selection.
 * It hides the toolbar when there is no element or no Text, detaches listeners while copying
 * values into the controls, then reattaches them, so loading values posts nothing. Popups apply
 * values live through changed callbacks and post actions through selected callbacks. The shared
 * colour picker previews colours live and records one colour action when closed with OK.
 */
using TMPro;
using System;
using Jalnolin.Common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalnolin.Framework.Elements;
using Jalnolin.Framework;
using Prime31.MessageKitLite;
using Jalnolin.Authoring.Actions;

namespace Jalnolin.Authoring.Ui
{
    public class TextToolbar : ElementToolbar, IMessageReceiver<Framework.Page, Framework.Elements.Element>
    {
        [Header("Text Options")]
        [SerializeField] Dropdown fontChooser = null;
        [SerializeField] Button increaseFontSizeButton = null;
        [SerializeField] Button decreaseFontSizeButton = null;
        [SerializeField] Toggle boldToggle = null;
        [SerializeField] Toggle italicsToggle = null;
        [SerializeField] Toggle underlineToggle = null;
        [SerializeField] AlignmentChooser alignmentChooser = null;
        [SerializeField] Toggle characterSpacingToggle = null;
        [SerializeField] Toggle lineSpacingToggle = null;
        [SerializeField] Toggle faceSoftnessToggle = null;
        [SerializeField] Toggle outlineOptionsToggle = null;
        [SerializeField] Toggle shadowOptionsToggle = null;
        [SerializeField] Button editTextButton = null;
        [SerializeField] ColorChooserButton colorButton = null;

        [Header("Popups")]
        [SerializeField] FloatSliderPopup characterSpacingPopup = null;
        [SerializeField] FloatSliderPopup lineSpacingPopup = null;
        [SerializeField] FloatSliderPopup faceSoftnessPopup = null;
        [SerializeField] OutlineOptionsPopup outlineOptionsPopup = null;
        [SerializeField] ShadowOptionsPopup shadowOptionsPopup = null;

        /// <summary>
        /// The element whose Text is being edited; every action is posted against it.
        /// </summary>
        [NonSerialized] private Element selectedElement;
        private Text selectedText;
        /// <summary>
        /// Colour the text had before the current picker session. The colour action is built from
        /// it, and it advances to the new colour after each OK.
        /// </summary>
        private Color colorBeforePicker;

        protected override void Awake()
        {
            base.Awake();

            // One colour picker window is shared by the colour button and both option popups.
            colorButton.PickerWindow = colorPicker;
            outlineOptionsPopup.ColorPicker = colorPicker;
            shadowOptionsPopup.ColorPicker = colorPicker;

            this.increaseFontSizeButton.onClick.AddListener(increaseFontSizeClicked);
            this.decreaseFontSizeButton.onClick.AddListener(decreaseFontSizeClicked);
            this.characterSpacingToggle.onValueChanged.AddListener(toggleCharacterSpacingPopup);
            this.lineSpacingToggle.onValueChanged.AddListener(toggleLineSpacingPopup);
            this.faceSoftnessToggle.onValueChanged.AddListener(toggleFaceSoftnessPopup);
            this.outlineOptionsToggle.onValueChanged.AddListener(toggleOutlineOptionsPopup);
            this.shadowOptionsToggle.onValueChanged.AddListener(toggleShadowOptionsPopup);
            this.editTextButton.onClick.AddListener(() => showEditText());
            // Registered once here, before the per-selection listeners, so the colour action is
            // posted when the picker closes with OK, while the text still shows the preview.
            this.colorButton.OnOkClicked += colorPickerClosed;
            // ElementDeleted hides the toolbar through onMessageReceived; the observer is removed
            // in OnDestroy.
            this.AddObserver(Events.ElementDeleted);
        }

        void OnDestroy()
        {
            this.RemoveObserver(Events.ElementDeleted);
        }

        private void Start()
        {
            List<Dropdown.OptionData> fontNames = new List<Dropdown.OptionData>();

            // FontLibrary must be available by Start. Names are appended after any options already
            // present, and changeFont reads the name back from the option at the chosen index.
            foreach (string fontName in FontLibrary.Instance.FontNames)
            {
                fontNames.Add(new Dropdown.OptionData(fontName));
            }

            this.fontChooser.options.AddRange(fontNames);
        }

        public override void UpdateValues(Element element, bool isDummy = false)
        {
            base.UpdateValues(element, isDummy);

            // A null element means nothing is selected, as sent by Toolbar.Init.
            if (element == null)
            {
                gameObject.SetActive(false);
                return;
            }

            // Switching to another element closes the option popups: setting isOn to false on a
            // toggle that was on raises its listener, which calls the popup's Close.
            if (this.selectedElement != element)
            {
                characterSpacingToggle.isOn = false;
                lineSpacingToggle.isOn = false;
                faceSoftnessToggle.isOn = false;
                outlineOptionsToggle.isOn = false;
                shadowOptionsToggle.isOn = false;
            }

            // Only elements whose graphic carries a Text component use this toolbar. For others it
            // hides itself, and selectedElement keeps its previous value.
            selectedText = element.Graphic.GetComponent<Text>();

            if (selectedText == null)
            {
                gameObject.SetActive(false);
                return;
            }

            this.selectedElement = element;

            // Listeners are off while the controls are set below, so copying the element's values
            // into them posts no actions and writes nothing back to the text.
            removeListeners();

            // FindIndex returns -1 when the font name matches no option.
            fontChooser.value = fontChooser.options.FindIndex(x => x.text.Equals(selectedText.FontName));
            fontChooser.RefreshShownValue();
            boldToggle.isOn = selectedText.IsBold;
            italicsToggle.isOn = selectedText.IsItalics;
            underlineToggle.isOn = selectedText.IsUnderline;
            alignmentChooser.Value = selectedText.Alignment;
            // The current colour becomes the baseline for the next colour action.
            colorButton.CurrentColor = colorBeforePicker = selectedText.Color;
            addListeners();

            // A dummy selection still shows the values but locks these six controls; the size
            // buttons and popup toggles stay usable.
            fontChooser.interactable = !isDummy;
            boldToggle.interactable = !isDummy;
            italicsToggle.interactable = !isDummy;
            underlineToggle.interactable = !isDummy;
            alignmentChooser.interactable = !isDummy;
            colorButton.interactable = !isDummy;

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Every listener added here must be removed in removeListeners. UpdateValues always calls
        /// removeListeners first, so no listener is registered twice.
        /// </summary>
        private void addListeners()
        {
            this.fontChooser.onValueChanged.AddListener(changeFont);
            this.boldToggle.onValueChanged.AddListener(changeBold);
            this.italicsToggle.onValueChanged.AddListener(changeItalics);
            this.underlineToggle.onValueChanged.AddListener(changeUnderline);
            this.alignmentChooser.OnAlignmentChanged += changeAlignment;
            // All three colour events apply the colour live. The action itself comes from
            // colorPickerClosed, which is registered once in Awake.
            this.colorButton.OnPickerClosed += changeColor;
            this.colorButton.OnColorChanged += changeColor;
            this.colorButton.OnOkClicked += changeColor;
        }

        private void removeListeners()
        {
            this.fontChooser.onValueChanged.RemoveListener(changeFont);
            this.boldToggle.onValueChanged.RemoveListener(changeBold);
            this.italicsToggle.onValueChanged.RemoveListener(changeItalics);
            this.underlineToggle.onValueChanged.RemoveListener(changeUnderline);
            this.alignmentChooser.OnAlignmentChanged -= changeAlignment;
            this.colorButton.OnPickerClosed -= changeColor;
            this.colorButton.OnColorChanged -= changeColor;
            this.colorButton.OnOkClicked -= changeColor;
        }

        private void increaseFontSizeClicked()
        {
            // Grows by Config.FontSizeStep only while the size is below Config.MaxFontSize; e.g.
            // with step 2 and maximum 72, a size of 70 becomes 72 and a size of 72 stays.
            if (this.selectedText.FontSize < Config.MaxFontSize)
            {
                changeSize(this.selectedText.FontSize + Config.FontSizeStep);
            }
        }

        private void decreaseFontSizeClicked()
        {
            // Shrinks by one step only while the size is above Config.MinFontSize.
            if (this.selectedText.FontSize > Config.MinFontSize)
            {
                changeSize(this.selectedText.FontSize - Config.FontSizeStep);
            }
        }

        /// <summary>
        /// Changes the colour without posting an action, which is what the live picker preview
        /// needs.
        /// </summary>
        private void changeColor(Color color)
        {
            this.selectedText.Color = color;
        }

        private void changeAlignment(TextAlignmentOptions option)
        {
            // Each change here and below posts its action before assigning, so the text still
            // holds the old value when the action is created.
            this.PostAction(new TextAlignmentAction(this.selectedElement, option));
            this.selectedText.Alignment = option;
        }

        private void changeSize(float newSize)
        {
            this.PostAction(new TextSizeAction(this.selectedElement, newSize));
            this.selectedText.FontSize = newSize;
        }

        private void changeUnderline(bool underline)
        {
            this.PostAction(new TextUnderlineAction(this.selectedElement, underline));
            this.selectedText.IsUnderline = underline;
        }

        private void changeItalics(bool italics)
        {
            this.PostAction(new TextItalicsAction(this.selectedElement, italics));
            this.selectedText.IsItalics = italics;
        }

        private void changeBold(bool bold)
        {
            this.PostAction(new TextBoldAction(this.selectedElement, bold));
            this.selectedText.IsBold = bold;
        }

        private void changeFont(int index)
        {
            // The option text is the font name, as loaded in Start.
            string fontName = fontChooser.options[index].text;
            this.PostAction(new TextFontAction(this.selectedElement, fontName));
            this.selectedText.FontName = fontName;
        }

        private void toggleShadowOptionsPopup(bool isOn)
        {
            if (isOn)
            {
                // The changed callbacks only apply a value to the text for live feedback. The
                // selected callbacks post one action built with the old value.
                shadowOptionsPopup.OnColorChanged = color =>
                {
                    selectedText.ShadowColor = color;
                };
                shadowOptionsPopup.OnColorSelected = (oldColor, newColor) =>
                {
                    this.PostAction(new ShadowColorAction(this.selectedElement, oldColor));
                };
                shadowOptionsPopup.OnOffsetChanged = value =>
                {
                    selectedText.ShadowOffset = value;
                };
                shadowOptionsPopup.OnOffsetSelected = (oldValue, newValue) =>
                {
                    this.PostAction(new ShadowOffsetAction(this.selectedElement, oldValue));
                };
                shadowOptionsPopup.OnSoftnessChanged = value =>
                {
                    selectedText.ShadowSoftness = value;
                };
                shadowOptionsPopup.OnSoftnessSelected = (oldValue, newValue) =>
                {
                    this.PostAction(new ShadowSoftnessAction(this.selectedElement, oldValue));
                };

                // Opens with the text's current shadow values. The callbacks read selectedText and
                // selectedElement when they fire, not when they are assigned.
                shadowOptionsPopup.Open(selectedText.ShadowColor, selectedText.ShadowSoftness, selectedText.ShadowOffset);
            }
            else
            {
                shadowOptionsPopup.Close();
            }
        }

        private void toggleOutlineOptionsPopup(bool isOn)
        {
            if (isOn)
            {
                outlineOptionsPopup.OnColorChanged = color =>
                {
                    selectedText.OutlineColor = color;
                };
                outlineOptionsPopup.OnColorSelected = (oldColor, newColor) =>
                {
                    this.PostAction(new OutlineColorAction(this.selectedElement, oldColor));
                };
                outlineOptionsPopup.OnThicknessChanged = value =>
                {
                    selectedText.OutlineThickness = value;
                };
                outlineOptionsPopup.OnThicknessSelected = (oldValue, newValue) =>
                {
                    this.PostAction(new OutlineThicknessAction(this.selectedElement, oldValue));
                };
                // Same pattern as the shadow popup, with colour and thickness.
                outlineOptionsPopup.Open(selectedText.OutlineColor, selectedText.OutlineThickness);
            }
            else
            {
                outlineOptionsPopup.Close();
            }
        }

        private void colorPickerClosed(Color color)
        {
            // The action carries the colour from before the picker opened. colorBeforePicker then
            // takes the chosen colour, so the next OK records this one as the previous value.
            this.PostAction(new TextColorAction(this.selectedElement, colorBeforePicker));
            colorBeforePicker = color;
        }

        private void toggleFaceSoftnessPopup(bool isOn)
        {
            if (isOn)
            {
                // Opens with the current value, the Config limits and two callbacks: the first
                // posts a FaceSoftnessAction with the value it receives, and the second applies
                // the value to the text.
                faceSoftnessPopup.Open(
                                    selectedText.FaceSoftness,
                                    Config.MinFaceSoftness,
                                    Config.MaxFaceSoftness,
                                    value =>
                                    {
                                        this.PostAction(new FaceSoftnessAction(this.selectedElement, value));
                                    },
                                    value =>
                                    {
                                        selectedText.FaceSoftness = value;
                                    },
                                    "error_parsing_face_softness");
            }
            else
            {
                faceSoftnessPopup.Close();
            }
        }

        private void toggleCharacterSpacingPopup(bool isOn)
        {
            if (isOn)
            {
                // Same arrangement as face softness, bounded by the character spacing limits.
                characterSpacingPopup.Open(
                                        selectedText.CharacterSpacing,
                                        Config.MinCharacterSpacing,
                                        Config.MaxCharacterSpacing,
                                        value =>
                                        {
                                            this.PostAction(new CharacterSpacingAction(this.selectedElement, value));
                                        },
                                        value =>
                                        {
                                            selectedText.CharacterSpacing = value;
                                        },
                                        "error_parsing_character_spacing");
            }
            else
            {
                characterSpacingPopup.Close();
            }
        }

        private void toggleLineSpacingPopup(bool isOn)
        {
            if (isOn)
            {
                // Same arrangement as face softness, bounded by the line spacing limits.
                lineSpacingPopup.Open(
                                    selectedText.LineSpacing,
                                    Config.MinLineSpacing,
                                    Config.MaxLineSpacing,
                                    value =>
                                    {
                                        this.PostAction(new LineSpacingAction(this.selectedElement, value));
                                    },
                                    value =>
                                    {
                                        selectedText.LineSpacing = value;
                                    },
                                    "error_parsing_line_spacing");
            }
            else
            {
                lineSpacingPopup.Close();
            }
        }

        private void showEditText()
        {
            // Sends the Text component itself, not the element, with EditText.
            this.Post(Events.EditText, selectedText);
        }

        /// <summary>
        /// Any element deletion hides the toolbar, whichever element was removed; the next
        /// UpdateValues with a text element shows it again.
        /// </summary>
        public void onMessageReceived(int messageType, Framework.Page payload1, Framework.Elements.Element payload2)
        {
            switch ((Events)messageType)
            {
                case Events.ElementDeleted:
                    gameObject.SetActive(false);
                    break;
            }
        }
    }
}
