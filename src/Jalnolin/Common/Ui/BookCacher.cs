/*
 * Saves the current book as a .book file under Application.persistentDataPath and loads books back
 * through the load dialog. The book comes from BookLoaded messages, and SaveBook, SaveBookAs and
 * LoadBook messages start a direct save, a save prompt or a load prompt. When a Manipulator is
 * set, it wraps serialization so the on-disk form and the working form can differ. A successful
 * load requests images and sounds and rebroadcasts BookLoaded only after both libraries report
 * initialized.
 */
using System.Collections;
using System.IO;
using Prime31.MessageKitLite;
using Jalnolin.Framework;
using UnityEngine;

namespace Jalnolin.Common.Ui
{
#pragma warning disable 1591
    public class BookCacher : MonoBehaviour, IMessageReceiver<Book>, IMessageReceiver, IMessageReceiver<System.Action>
    {
        private Book bookData;
        private string currentSaveFileName;
        /// <summary>
        /// Optional; when null, books are written and used exactly as serialized.
        /// </summary>
        public IBookDataManipulator Manipulator { private get; set; }

        public void Awake()
        {
            this.Observe(Events.SaveBook);
            this.Observe(Events.SaveBookAs);
            this.Observe(Events.LoadBook);

            this.AddObserver<Book>(Events.BookLoaded);
            // SaveBook is also observed with an Action payload, and that form passes the action on
            // as the onSaved callback.
            this.AddObserver<System.Action>(Events.SaveBook);
        }

        public void OnDestroy()
        {
            this.StopObserving(Events.SaveBook);
            this.StopObserving(Events.SaveBookAs);
            this.StopObserving(Events.LoadBook);

            this.RemoveObserver<Book>(Events.BookLoaded);
            this.RemoveObserver<System.Action>(Events.SaveBook);
        }

        private void saveBookAs(System.Action onSaved = null)
        {
            this.ShowSaveDialog("save_book_prompt".T(), x => SaveBook(x, onSaved));
        }

        protected virtual void SaveBook(string name = null, System.Action onSaved = null)
        {
            string saveFile = name ?? currentSaveFileName;

            if (string.IsNullOrEmpty(saveFile))
            {
                // With no name and no remembered file, the user is prompted, and the dialog's
                // callback calls SaveBook again with the entered name.
                saveBookAs(onSaved);
            }
            else
            {
                if (!saveFile.EndsWith(".book"))
                {
                    // For example, "story" becomes "story.book", while "story.book" is left
                    // unchanged.
                    saveFile += ".book";
                }
                if (Manipulator != null)
                {
                    Manipulator.OnBeforeSerialization(ref bookData);
                }

                File.WriteAllText(Path.Combine(Application.persistentDataPath, saveFile),
                    BookSerializer.Serialize(bookData));

                this.ShowNotificationDialog("book_saved".T(), onSaved);

                if (Manipulator != null)
                {
                    // Returns the book to its working form after it has been written.
                    Manipulator.OnAfterDeserialization(ref bookData);
                }
            }
        }

        private void loadBookPrompt()
        {
            this.ShowLoadDialog("load_book_prompt".T(), LoadBook);
        }

        protected virtual void LoadBook(string file)
        {
            Book book = BookSerializer.Deserialize(File.ReadAllText(file));
            // An unreadable or invalid book leaves the current book and file name unchanged.
            if (book == null || !book.IsValid)
            {
                this.ShowErrorDialog("loaded_book_invalid".T());
                return;
            }

            this.PostMessage(Events.ShowLoadingScreen);
            this.bookData = book;
            if (Manipulator != null)
            {
                Manipulator.OnAfterDeserialization(ref bookData);
            }
            // For example, a loaded ".../story.book" is remembered as "story", so a later plain
            // save writes back to the same file.
            currentSaveFileName = Path.GetFileNameWithoutExtension(file);

            this.PostMessage(Events.FetchImages);
            this.PostMessage(Events.FetchSounds);

            StartCoroutine(postBookData());
        }

        private IEnumerator postBookData()
        {
            // Holds BookLoaded and the loading screen until both ImageLibrary and AudioLibrary
            // report initialized.
            yield return new WaitUntil(() => ImageLibrary.Instance.IsInitialized && AudioLibrary.Instance.IsInitialized);
            this.Post(Events.BookLoaded, this.bookData);
            this.PostMessage(Events.HideLoadingScreen);
        }

        public void onMessageReceived(int messageType, Book payload)
        {
            if (messageType == (int)Events.BookLoaded)
            {
                this.bookData = payload;
            }
        }

        public void onMessageReceived(int messageType, System.Action payload)
        {
            if (messageType == (int)Events.SaveBook)
            {
                SaveBook(null, payload);
            }
        }

        public void  onMessageReceived(int messageType)
        {
            switch ((Events)messageType)
            {
                case Events.SaveBookAs:
                    saveBookAs();
                    break;

                case Events.SaveBook:
                    SaveBook();
                    break;

                case Events.LoadBook:
                    loadBookPrompt();
                    break;
            }
        }
    }
#pragma warning restore 1591
}
