/*
 * Modal text-entry dialog that edits a string, shows a live character count and can show a
 * spell-checked preview in which words rejected by SpellChecker are wrapped in highlight markup.
 * Open stores the OK and cancel callbacks and loads the text. Each edit restarts a timer, and
 * Update starts a spell-check coroutine only after the text has been left unchanged for
 * Config.TextPreviewDuration with the preview toggle on. The coroutine copies the text into a
 * shared builder, marks rejected words and spreads the work over frames. A new edit, Hide or a
 * fresh check stops it through StopAllCoroutines.
 */
using TMPro;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Jalnolin.Common;

namespace Jalnolin.Authoring.Ui
{
    public class TextEditor : MonoBehaviour, IPopupDialog, ICenteredDialog
    {
        private const float CLOSED_PREVIEW_SIZE_MODIFIER = 0.5f;
        /// <summary>
        /// Format string whose {0} receives a rejected word; the rest of the string is the markup
        /// added around it.
        /// </summary>
        private const string INCORRECT_WORD_TAG = "<mark=#ff000033>{0}</mark>";
        /// <summary>
        /// Number of characters one marked word adds to the text: the tag length minus the three
        /// characters of the {0} placeholder, i.e. 26 - 3 = 23.
        /// </summary>
        private readonly int IncorrectWordTagLength;

        [SerializeField] private InputField inputField;
        [SerializeField] private RectTransform dialogContainer;
        [SerializeField] private Toggle previewToggle;
        [SerializeField] private GameObject previewContainer;
        [SerializeField] private TextMeshProUGUI previewText;

        [SerializeField] private Button okButton;
        [SerializeField] private Button cancelButton;
        [SerializeField] private Button closeButton;
        [SerializeField] private Button copyFromHtmlButton;

        [SerializeField] UnityEngine.UI.Text m_CharCountText = null;
        [SerializeField] GameObject m_CheckingIcon = null;

        Action<string> onOkClicked;
        Action onCancelClicked;
        /// <summary>
        /// Dialog width read once in Awake. togglePreview always scales from this stored value, so
        /// repeated toggling never compounds the shrink.
        /// </summary>
        private float originalSize;
        /// <summary>
        /// Seconds since the last edit, and whether a preview refresh is pending.
        /// onInputFieldValueChange resets and sets them; Update advances and clears them.
        /// </summary>
        private float m_PreviewUpdateTimer = 0f;
        private bool m_PreviewUpdateIsDirty = false;
        /// <summary>
        /// Reused by every check: the first builder holds the marked-up copy of the text, and the
        /// second holds the current word filled by TextParser.
        /// </summary>
        private StringBuilder m_CheckedTextStringBuilder;
        private StringBuilder m_CheckedWordStringBuilder;

        public RectTransform DialogRectTransform
        {
            get { return (RectTransform)transform; }
        }

        public TextEditor()
        {
            IncorrectWordTagLength = INCORRECT_WORD_TAG.Length - 3; // Ignore placeholder
            m_CheckedTextStringBuilder = new StringBuilder();
            m_CheckedWordStringBuilder = new StringBuilder();
        }

        private void Awake()
        {
            okButton.onClick.AddListener(okClicked);
            cancelButton.onClick.AddListener(cancelClicked);
            closeButton.onClick.AddListener(cancelClicked);
            copyFromHtmlButton.SetActive(false);

            originalSize = this.dialogContainer.sizeDelta.x;

            previewToggle.onValueChanged.AddListener(togglePreview);

            // The limit is also the denominator of the counter, so it must be set before
            // UpdateCharCounter runs.
            inputField.characterLimit = Config.TextEditorCharactersLimit;
            inputField.onValueChanged.AddListener(onInputFieldValueChange);
            UpdateCharCounter(inputField.text.Length);
            StopSpellCheck();
        }

        void onInputFieldValueChange(string text)
        {
            UpdateCharCounter(text.Length);
            // Resetting the timer on every keystroke makes the preview wait until typing pauses
            // for the full preview duration.
            m_PreviewUpdateTimer = 0f;
            m_PreviewUpdateIsDirty = true;
        }

        void UpdateCharCounter(int textLength)
        {
            m_CharCountText.text = string.Format("{0}/{1}", textLength, inputField.characterLimit);
        }

        /// <summary>
        /// While a refresh is pending, any running check is stopped each frame and the checking
        /// icon is shown. Once the timer passes the duration, the check starts and the flag clears,
        /// so the stop on the next frame does not cancel it. Unscaled time keeps the delay running
        /// when Time.timeScale is 0.
        /// </summary>
        void Update()
        {
            if(m_PreviewUpdateIsDirty)
            {
                StopSpellCheck();
                m_CheckingIcon.SetActive(true);
                if(m_PreviewUpdateTimer > Config.TextPreviewDuration)
                {
                    updatePreview(inputField.text);
                    m_PreviewUpdateIsDirty = false;
                }
                m_PreviewUpdateTimer += Time.unscaledDeltaTime;
            }
        }

        private void updatePreview(string text)
        {
            // With the preview toggle off nothing is checked; togglePreview runs the check when
            // the toggle is turned back on.
            if (previewToggle.isOn)
            {
                StartCoroutine(SpellCheckCoroutine(text));
            }
        }

        public void Open(string text, Action<string> onOkClicked, Action onCancelClicked = null)
        {
            this.onOkClicked = onOkClicked;
            this.onCancelClicked = onCancelClicked;
            // Assigning text raises onValueChanged when the value differs, which updates the
            // counter and schedules a preview.
            this.inputField.text = text;

            gameObject.SetActive(true);
        }

        public void Hide()
        {
            // Stops any running check so it cannot write to the preview after the dialog closes.
            StopSpellCheck();
            onOkClicked = null;
            onCancelClicked = null;

            gameObject.SetActive(false);
        }

        IEnumerator SpellCheckCoroutine(string text)
        {
            m_CheckingIcon.SetActive(true);
            // Setting Length to zero clears the builder and reuses its buffer for the new copy of
            // the text.
            m_CheckedTextStringBuilder.Length = 0;
            m_CheckedTextStringBuilder.Append(text);

            int textParseEndPosition = 0;
            int correctedWords = 0;
            int loopIndex = 0;

            TextParser.SetText(m_CheckedTextStringBuilder);

            int wordStartPosition;

            // GetWord continues from the previous end position, fills the word builder and reports
            // where the word starts; the loop ends when it returns false.
            while(TextParser.GetWord(textParseEndPosition, m_CheckedWordStringBuilder, out wordStartPosition, out textParseEndPosition))
            {
                // Words longer than Config.SpellCheckerLongestWord are left unmarked and are not
                // looked up.
                if(m_CheckedWordStringBuilder.Length <= Config.SpellCheckerLongestWord && !SpellChecker.Spelling.IsWordCorrect(m_CheckedWordStringBuilder.ToString()))
                {
                    // Every earlier marked word has pushed the rest of the builder right by
                    // IncorrectWordTagLength, so the start moves by that amount per marked word.
                    // After two marks, a word at 10 is replaced at 10 + 2 * 23 = 56.
                    int offset = correctedWords * IncorrectWordTagLength;
                    m_CheckedTextStringBuilder.Remove(wordStartPosition + offset, m_CheckedWordStringBuilder.Length);
                    // Remove followed by Insert replaces the word in place with its tagged form.
                    m_CheckedTextStringBuilder.Insert(wordStartPosition + offset, string.Format(INCORRECT_WORD_TAG, m_CheckedWordStringBuilder));
                    correctedWords++;
                }
                
                loopIndex++;
                // Yields after every fourth word (4, 8, 12, ...), so a long text is checked over
                // several frames instead of one.
                if (loopIndex % 4 == 0)
                {
                    yield return null;   // Suspend until next frame.
                }

            }

            // Only a finished, fully marked text reaches the preview; a check that is stopped
            // early leaves the previous preview in place.
            previewText.SetText(m_CheckedTextStringBuilder);
            m_CheckingIcon.SetActive(false);
        }

        void StopSpellCheck()
        {
            StopAllCoroutines();
        }

        private void togglePreview(bool isOn)
        {
            previewContainer.SetActive(isOn);
            // Hiding the preview narrows the dialog to half its original width, e.g. 800 becomes
            // 400; showing it restores the stored width.
            dialogContainer.sizeDelta = new Vector2(isOn ? originalSize : originalSize * CLOSED_PREVIEW_SIZE_MODIFIER, dialogContainer.sizeDelta.y);

            if (isOn)
            {
                // Turning the preview on checks the current text at once instead of waiting for an
                // edit.
                updatePreview(inputField.text);
            }
        }

        private void copyFromHtmlClicked()
        {
            // Appends to the current text, rather than replacing it, the string WebglPlugin
            // returns for that element id.
            inputField.text += WebglPlugin.GetTextFromParentDocumentElement("stories_copy_paste_text_area");
        }

        /// <summary>
        /// Hide runs first so the cancel callback can open the dialog again without its new
        /// callbacks being cleared; the callback is taken before Hide clears it.
        /// </summary>
        private void cancelClicked()
        {
            var onCancelClicked = this.onCancelClicked;
            Hide();
            if (onCancelClicked != null)
            {
                onCancelClicked();
            }
        }

        private void okClicked()
        {
            // OK hands the current text to the callback and only then hides, which is the opposite
            // order to cancelClicked.
            if (this.onOkClicked != null)
            {
                this.onOkClicked(inputField.text);
            }

            Hide();
        }
    }
}
