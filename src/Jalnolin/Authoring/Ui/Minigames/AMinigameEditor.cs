/*
 * Base dialog for authoring one minigame: it edits the question and the two feedback texts in
 * minigameData and reports the result through the callbacks given to Open or Edit. Open stores the
 * callbacks and activates the object, which runs OnEnable to blank the shared fields and hide the
 * remove button. Edit then swaps in a copy of the stored game and refills the fields. OK runs the
 * common checks and then the subclass's validateData before handing minigameData back, and every
 * exit path ends in Hide, which drops the data and all callbacks.
 */
using System;
using Jalnolin.Framework.Minigames;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui.Minigames
{
    public abstract class AMinigameEditor : MonoBehaviour, IPopupDialog, ICenteredDialog
    {
        #region Serialized Fields
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private Button cancelButton;
        [SerializeField]
        private Button okButton;
        [SerializeField]
        private Button removeButton;
        [SerializeField]
        private InputField questionField;
        [SerializeField]
        private InputField correctFeedbackField;
        [SerializeField]
        private InputField wrongFeedbackField;
        #endregion
        
        #region Private Fields
        /// <summary>
        /// Set by a subclass's Open for a new game or replaced by a copy in Edit; the end-edit
        /// handlers write into it without a null check.
        /// </summary>
        protected Minigame minigameData;
        private Action onCancelClicked;
        private Action<Minigame> onOkClicked;
        private Action onRemoveClicked;
        #endregion

        #region Getters
        public RectTransform DialogRectTransform
        {
            get { return (RectTransform) transform; }
        }
        #endregion

        #region Unity Lifecycle
        /// <summary>
        /// Field handlers use onEndEdit, so the data changes when an edit is finished, not on each
        /// keystroke; subclasses call base.Awake before adding their own listeners.
        /// </summary>
        protected virtual void Awake()
        {
            closeButton.onClick.AddListener(closeClicked);
            cancelButton.onClick.AddListener(closeClicked);
            okButton.onClick.AddListener(okClicked);
            removeButton.onClick.AddListener(removeClicked);
            questionField.onEndEdit.AddListener(questionChanged);
            correctFeedbackField.onEndEdit.AddListener(correctFeedbackChanged);
            wrongFeedbackField.onEndEdit.AddListener(wrongFeedbackChanged);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// SetActive(true) comes last so that, when the object was inactive, OnEnable runs after
        /// the callbacks are stored; subclass overrides create their game before calling this.
        /// </summary>
        public virtual void Open(Action<Minigame> onOkClicked, Action onCancelClicked = null)
        {
            this.onOkClicked = onOkClicked;
            this.onCancelClicked = onCancelClicked;

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Open is virtual, so a subclass's Open runs here and may create an empty game that the
        /// copy then replaces. The remove button and field texts are set after Open because the
        /// OnEnable it triggers hides and blanks them.
        /// </summary>
        public virtual void Edit(Minigame data, Action<Minigame> onOkClicked, Action onRemoveClicked, Action onCancelClicked = null)
        {
            this.onRemoveClicked = onRemoveClicked;

            Open(onOkClicked, onCancelClicked);

            // Edits go to a copy that only OK hands back, so cancel and close keep the game.
            minigameData = data.Copy();

            removeButton.gameObject.SetActive(true);

            questionField.text = minigameData.QuestionText;
            correctFeedbackField.text = minigameData.CorrectText;
            wrongFeedbackField.text = minigameData.WrongText;
        }
        #endregion

        #region Common
        protected virtual void OnEnable()
        {
            questionField.text = string.Empty;
            correctFeedbackField.text = string.Empty;
            wrongFeedbackField.text = string.Empty;
            removeButton.gameObject.SetActive(false);
        }
        #endregion

        #region Private Methods
        private void questionChanged(string question)
        {
            minigameData.QuestionText = question;
        }

        private void correctFeedbackChanged(string correctFeedback)
        {
            minigameData.CorrectText = correctFeedback;
        }

        private void wrongFeedbackChanged(string wrongFeedback)
        {
            minigameData.WrongText = wrongFeedback;
        }

        private void removeClicked()
        {
            if (onRemoveClicked != null)
            {
                onRemoveClicked();
            }

            Hide();
        }

        /// <summary>
        /// The || short-circuits, so validateData runs only after the common texts pass and at most
        /// one error dialog appears; on failure the dialog stays open. The callback gets
        /// minigameData before Hide nulls the field.
        /// </summary>
        private void okClicked()
        {
            if (!validateCommonData() || !validateData())
            {
                return;
            }

            if (onOkClicked != null)
            {
                onOkClicked(minigameData);
            }

            Hide();
        }

        private void closeClicked()
        {
            if (onCancelClicked != null)
            {
                onCancelClicked();
            }

            Hide();
        }
        
        /// <summary>
        /// Reports only the first empty text in the order question, correct, wrong; with an empty
        /// question and empty wrong feedback only the question key is shown.
        /// </summary>
        private bool validateCommonData()
        {
            string errorEntry;
            
            if (string.IsNullOrEmpty(minigameData.QuestionText))
            {
                errorEntry = "error_minigame_question_empty";
            }
            else if (string.IsNullOrEmpty(minigameData.CorrectText))
            {
                errorEntry = "error_minigame_correct_feedback_empty";
            }
            else if (string.IsNullOrEmpty(minigameData.WrongText))
            {
                errorEntry = "error_minigame_incorrect_feedback_empty";
            }
            else
            {
                return true;
            }

            this.ShowErrorDialog(errorEntry.T());
            return false;
        }
        #endregion

        #region Interface Implementations
        /// <summary>
        /// Subclass overrides also null their typed field, which makes the next Open build a fresh
        /// game.
        /// </summary>
        public virtual void Hide()
        {
            minigameData = null;
            onCancelClicked = null;
            onOkClicked = null;
            onRemoveClicked = null;
            
            gameObject.SetActive(false);
        }
        #endregion

        #region Abstract & Virtual Methods
        protected abstract bool validateData();
        #endregion
    }
}
