/*
 * Saves the shared book to the server, either to the current episode or, after a name prompt, to a
 * new named server object. It can also write the book to a JSON file from the inspector context
 * menu. It tracks the book from BookLoaded and the episode id from EpisodeLoaded, and it answers
 * SaveBook messages carrying zero, one or two Action callbacks as well as SaveBookAs. Each save
 * wraps serialization between the manipulator's before-serialization and after-deserialization
 * hooks, both applied to the same book field.
 */
using System;
using Newtonsoft.Json;
using LanneTra.Utils.RestUtil;
using Prime31.MessageKitLite;
using Jalnolin.Common;
using Jalnolin.Framework;
using Stories.Framework.Api;
using UnityEngine;

namespace Jalnolin.Authoring.Ui
{
    public class BookSaver : MonoBehaviour, IMessageReceiver, IMessageReceiver<Action, Action>, IMessageReceiver<Action>, IMessageReceiver<Book>,  IMessageReceiver<Episode>
    {
        Book bookData;
        int episodeId;
        
        [SerializeField]
        string fileName = "book.json";
        
        public IBookDataManipulator Manipulator { private get; set; }
        
        void Awake()
        {
            // SaveBook is observed in three shapes: without payload, with one Action and with two.
            // All of them end in saveBook, and the one-Action form supplies only the success
            // callback.
            this.Observe(Events.SaveBook);
            ((IMessageReceiver<Action, Action>) this).AddObserver(Events.SaveBook);
            this.Observe(Events.SaveBookAs);
            ((IMessageReceiver<Action>) this).AddObserver(Events.SaveBook);
            ((IMessageReceiver<Book>) this).AddObserver(Events.BookLoaded);
            ((IMessageReceiver<Episode>) this).AddObserver(Events.EpisodeLoaded);
        }
        
        void Start()
        {
            // Assigned in Start, which runs after Awake, so a manipulator set through the property
            // before Start is overwritten. A null Manipulator skips both hooks in the server
            // saves.
            Manipulator = new AuthoringBookDataManipulator();
        }

        void OnDestroy()
        {
            this.StopObserving(Events.SaveBook);
            ((IMessageReceiver<Action, Action>) this).RemoveObserver(Events.SaveBook);
            this.StopObserving(Events.SaveBookAs);
            ((IMessageReceiver<Action>) this).RemoveObserver(Events.SaveBook);
            ((IMessageReceiver<Book>) this).RemoveObserver(Events.BookLoaded);
            ((IMessageReceiver<Episode>) this).RemoveObserver(Events.EpisodeLoaded);
        }

        /// <summary>
        /// Saves the book to the server
        /// </summary>
        /// <param name="onSuccess">Callback to run when the call succeeds</param>
        /// <param name="onFailure">Callback to run when the call fails</param>
        void saveBook(Action onSuccess = null, Action onFailure = null)
        {
            if (Manipulator != null)
            {
                // The hook works on the shared bookData in place, so other components holding the
                // same book may see it changed until the after hook below runs.
                Manipulator.OnBeforeSerialization(ref bookData);
            }

            string json = null;

            try
            {
                json = BookSerializer.Serialize(bookData);
                RestManager.SaveBook(
                    episodeId,
                    json,
                    () => { this.PostMessage(Events.BookSaved); this.ShowNotificationDialog(Extensions.T("book_saved"), onSuccess); },
                    (error) => this.ShowErrorDialog(error.Response.Message, onFailure)
                );
            }
            catch (JsonReaderException e)
            {
                this.ShowErrorDialog(e.ToString(), onFailure);
            }

            // Runs right after RestManager.SaveBook returns, or after a caught
            // JsonReaderException. It does not depend on the outcome of the request.
            if (Manipulator != null)
            {
                Manipulator.OnAfterDeserialization(ref bookData);
            }
        }
        
        /// <summary>
        /// Ask for a server name and save the book to that
        /// server object
        /// </summary>
        void saveAsBookDialog()
        {
            this.ShowSaveDialog(
                Extensions.T("save_book_prompt"),
                saveAsBook
            );
        }

        /// <summary>
        /// Saves the book to a new server object for the
        /// authored episode.
        /// </summary>
        /// <param name="name">Name for the server object</param>
        void saveAsBook(string name) {
            
            if (Manipulator != null)
            {
                Manipulator.OnBeforeSerialization(ref bookData);
            }

            string json = null;

            try
            {
                json = BookSerializer.Serialize(bookData);
                RestManager.SaveBook(
                    episodeId,
                    json,
                    () => { this.PostMessage(Events.BookSaved); this.ShowNotificationDialog(Extensions.T("book_saved")); },
                    (error) => this.ShowErrorDialog(Extensions.T("book_save_failure")),
                    false,
                    name
                );
            }
            catch (JsonReaderException e)
            {
                this.ShowErrorDialog(e.ToString());
            }

            if (Manipulator != null)
            {
                Manipulator.OnAfterDeserialization(ref bookData);
            }
        }

        /// <summary>
        /// Writes the book json to a file in the
        /// persistent data path.
        /// </summary>
        [ContextMenu("Save To File")]
        void saveBookToFile()
        {
            // A fresh AuthoringBookDataManipulator is used whatever the Manipulator property
            // holds, so the export always runs both hooks.
            IBookDataManipulator manipulator = new AuthoringBookDataManipulator();
            manipulator.OnBeforeSerialization(ref bookData);
            
            string json = null;

            try
            {
                json = BookSerializer.Serialize(bookData);
                // With the default fileName the book goes to persistentDataPath/book.json,
                // replacing any file already there.
                var bookFilePath = System.IO.Path.Combine(Application.persistentDataPath, fileName);
                System.IO.File.WriteAllText(bookFilePath, json);
                Debug.LogFormat("Wrote book json to file: {0}", bookFilePath);
            }
            catch (JsonReaderException e)
            {
                Debug.LogErrorFormat("Error saving book to file: {0}", e.ToString());
            }
            
            manipulator.OnAfterDeserialization(ref bookData);
        }

        public void onMessageReceived(int messageType)
        {
            if (messageType == (int) Events.SaveBookAs)
            {
                saveAsBookDialog();
            }

            // Forwarded for every message type, but only SaveBook passes the check there. A
            // payload-less SaveBook therefore saves without callbacks, and SaveBookAs does nothing
            // further.
            onMessageReceived(messageType, null, null);
        }

        public void onMessageReceived(int messageType, Action payload)
        {
            onMessageReceived(messageType, payload, null);
        }
        
        public void onMessageReceived(int messageType, Action payload1, Action payload2 )
        {
            if (messageType == (int) Events.SaveBook)
            {
                saveBook(payload1, payload2);
            }
        }

        public void onMessageReceived(int messageType, Book payload)
        {
            if (messageType == (int) Events.BookLoaded)
            {
                bookData = payload;
            }
        }

        public void onMessageReceived(int messageType, Episode payload)
        {
            if (messageType == (int) Events.EpisodeLoaded)
            {
                episodeId = payload.Id;
            }
        }
    }
}
