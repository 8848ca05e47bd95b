/*
 * Wires the edit menu's buttons to messages on the MessageKit bus. Each click handler posts one
 * event, and the file, preview and undo/redo handlers first close the menu through closeToggle
 * from ButtonMenuManager. Other components listen for these events and do the saving, loading,
 * undoing or clipboard work, so this class holds no document state of its own. Preview and load
 * differ from the rest because they carry a callback as the event payload.
 */
using Prime31.MessageKitLite;
using Jalnolin.Authoring.Actions;
using Jalnolin.Common;
using Jalnolin.Framework;
using Jalnolin.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
    public class EditMenuManager : ButtonMenuManager
    {
        [SerializeField]
        private Button previewButton;
        [SerializeField]
        private Button saveButton;
        [SerializeField]
        private Button saveAsButton;
        [SerializeField]
        private Button loadButton;
        [SerializeField]
        private Button undoButton;
        [SerializeField]
        private Button redoButton;
        [SerializeField]
        private Button copyButton;
        [SerializeField]
        private Button cutButton;
        [SerializeField]
        private Button pasteButton;
        [SerializeField]
        private Button deleteButton;

        /// <summary>
        /// Every button is optional: a null reference in the inspector leaves that action unbound
        /// instead of throwing.
        /// </summary>
        public void Awake()
        {
            if (previewButton != null)
            {
                previewButton.onClick.AddListener(previewClicked);
            }

            if (saveButton != null)
            {
                saveButton.onClick.AddListener(saveClicked);
            }

            if (saveAsButton != null)
            {
                saveAsButton.onClick.AddListener(saveAsClicked);
            }

            if (loadButton != null)
            {
                loadButton.onClick.AddListener(loadClicked);
            }

            if (undoButton != null)
            {
                undoButton.onClick.AddListener(undoClicked);
            }

            if (redoButton != null)
            {
                redoButton.onClick.AddListener(redoClicked);
            }

            if (copyButton != null)
            {
                copyButton.onClick.AddListener(copyClicked);
            }

            if (cutButton != null)
            {
                cutButton.onClick.AddListener(cutClicked);
            }

            if (pasteButton != null)
            {
                pasteButton.onClick.AddListener(pasteClicked);
            }

            if (deleteButton != null)
            {
                deleteButton.onClick.AddListener(deleteClicked);
            }
        }

        private void previewClicked()
        {
            closeToggle();

            // Posting a null Element first clears the current selection; the cast gives the null a
            // type, so the posted argument is an Element.
            this.Post(Events.ElementSelected, null as Element);
            // The scene change carries a callback on the book data. It runs the authoring
            // pre-serialization step and then the player post-deserialization step on the same ref
            // variable, so either step may replace the Book instance and the next step sees the
            // replacement.
            this.Post(Events.ChangeScene, "book-player", new System.Action<Book>(
                bookData =>
                {
                    new AuthoringBookDataManipulator().OnBeforeSerialization(ref bookData);
                    new PlayerBookDataManipulator().OnAfterDeserialization(ref bookData);
                }));
        }

        private void saveAsClicked()
        {
            closeToggle();
            Debug.Log("saveAsClicked");
            this.PostMessage(Events.SaveBookAs);
        }

        private void saveClicked()
        {
            closeToggle();
            this.PostMessage(Events.SaveBook);
        }

        private void loadClicked()
        {
            closeToggle();
            // Asks whether to save first. Yes posts SaveBook with doLoad as its payload, leaving
            // the load to whoever handles that event; no calls doLoad at once.
            this.ShowYesNoDialog("save_book_prompt".T(),
                () =>
                {
                    this.Post(Events.SaveBook, new System.Action(doLoad));
                }, doLoad);
        }

        private void doLoad()
        {
            this.PostMessage(Events.LoadBook);
        }

        private void undoClicked()
        {
            closeToggle();
            this.PostMessage(Events.UndoAction);
        }

        private void redoClicked()
        {
            closeToggle();
            this.PostMessage(Events.RedoAction);
        }

        /// <summary>
        /// The clipboard and delete handlers post their event without calling closeToggle, unlike
        /// the handlers above.
        /// </summary>
        private void copyClicked()
        {
            this.PostMessage(Events.CopyElement);
        }

        private void cutClicked()
        {
            this.PostMessage(Events.CutElement);
        }

        private void pasteClicked()
        {
            this.PostMessage(Events.PasteElement);
        }

        private void deleteClicked()
        {
            this.PostMessage(Events.DeleteElementRequest);
        }
    }
}
