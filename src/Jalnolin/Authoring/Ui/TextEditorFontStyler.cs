/*
 * Adds rich-text formatting to an input field: the bold, italics, underline, strikethrough and
 * colour controls each wrap the current selection in a tag pair. Update enables the controls only
 * while some text is selected. Each handler rebuilds the whole text through insertTags, assigns it
 * back and clears the selection.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
    public class TextEditorFontStyler : MonoBehaviour
    {
        private const string BOLD_TAGS = "<b>{0}</b>";
        private const string ITALICS_TAGS = "<i>{0}</i>";
        private const string UNDERLINE_TAGS = "<u>{0}</u>";
        private const string STRIKETHROUGH_TAGS = "<s>{0}</s>";
        /// <summary>
        /// Has two placeholders. insertColorTags fills in the colour and passes a literal {0} as
        /// the second, so the result becomes a new format string for insertTags.
        /// </summary>
        private const string COLOR_TAGS = "<color={0}>{1}</color>";

        [SerializeField] private Button boldButton;
        [SerializeField] private Button italicsButton;
        [SerializeField] private Button underlineButton;
        [SerializeField] private Button strikethroughButton;
        [SerializeField] private ColorChooserButton colorButton;
        [SerializeField] private CustomInputField inputField;
        [SerializeField] private ColorPickerWindow colorPicker;

        private void Awake()
        {
            boldButton.onClick.AddListener(boldClicked);
            italicsButton.onClick.AddListener(italicsClicked);
            underlineButton.onClick.AddListener(underlineClicked);
            strikethroughButton.onClick.AddListener(strikethroughClicked);
            colorButton.PickerWindow = colorPicker;
            colorButton.OnOkClicked += colorChanged;
        }

        private void Update()
        {
            // Checked every frame, so the buttons follow the selection as it changes.
            bool isAnyCharacterSelected = !string.IsNullOrEmpty(inputField.SelectedString);

            boldButton.interactable = isAnyCharacterSelected;
            italicsButton.interactable = isAnyCharacterSelected;
            underlineButton.interactable = isAnyCharacterSelected;
            strikethroughButton.interactable = isAnyCharacterSelected;
            colorButton.interactable = isAnyCharacterSelected;
        }

        private void colorChanged(Color color)
        {
            // ToHex converts the picked colour into the value placed inside the color tag.
            inputField.text = insertColorTags(Extensions.ToHex(color));
            inputField.ClearSelection();
        }

        private void strikethroughClicked()
        {
            inputField.text = insertTags(STRIKETHROUGH_TAGS);
            inputField.ClearSelection();
        }

        private void underlineClicked()
        {
            inputField.text = insertTags(UNDERLINE_TAGS);
            inputField.ClearSelection();
        }

        private void italicsClicked()
        {
            inputField.text = insertTags(ITALICS_TAGS);
            inputField.ClearSelection();
        }

        private void boldClicked()
        {
            inputField.text = insertTags(BOLD_TAGS);
            inputField.ClearSelection();
        }

        private string getSelectedText()
        {
            int start = Mathf.Min(inputField.selectionAnchorPosition, inputField.selectionFocusPosition);
            int length = Mathf.Abs(inputField.selectionFocusPosition - inputField.selectionAnchorPosition);
            return inputField.text.Substring(start, length);
        }

        /// <summary>
        /// Works on a copy of the text and returns it; callers assign the result back. With no
        /// selection, an empty tag pair is inserted at SelectionStart. Otherwise the selection is
        /// removed and reinserted wrapped, e.g. selecting world in Hello world and pressing bold
        /// gives Hello &lt;b&gt;world&lt;/b&gt;.
        /// </summary>
        private string insertTags(string tags)
        {
            StringBuilder builder = new StringBuilder(inputField.text);            
            string selectedText = inputField.SelectedString;

            if (string.IsNullOrEmpty(selectedText))
            {
                builder.Insert(inputField.SelectionStart, string.Format(tags, string.Empty));
            }
            else
            {
                // Removal starts at SelectionStart and spans the selected string's length, so
                // SelectionStart must be the lower end of the selection.
                builder.Remove(inputField.SelectionStart, selectedText.Length);
                builder.Insert(inputField.SelectionStart, string.Format(tags, selectedText));
            }

            return builder.ToString();
        }

        private string insertColorTags(string colorInHex)
        {
            // Produces, for example, <color=HEX>{0}</color>, which insertTags then fills with the
            // selected text.
            return insertTags(string.Format(COLOR_TAGS, colorInHex, "{0}"));
        }
    }
}
