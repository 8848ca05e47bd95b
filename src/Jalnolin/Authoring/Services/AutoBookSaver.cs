/*
 * Saves the loaded book in the background on a repeating timer. A BookLoaded message stores the
 * book and restarts the loop, EpisodeLoaded stores the episode id the book is saved under, and
 * BookSaved restarts the loop so the wait counts from the latest save. Each pass waits
 * AutosaveFrequency seconds, converts the book to storage units in place, serializes it, sends a
 * silent save request and converts the book back to canvas units.
 */
using System.Collections;
using System.Collections.Generic;
using Prime31.MessageKitLite;
using UnityEngine;
using LanneTra.Utils.RestUtil;
using Jalnolin.Common;
using Jalnolin.Framework;
using Stories.Framework.Api;

namespace Jalnolin.Authoring.Services
{
    public class AutoBookSaver : MonoBehaviour, IMessageReceiver, IMessageReceiver<Episode>, IMessageReceiver<Book>
    {
        /// <summary>
        /// Read only at the top of each pass of startService, so setting it lets the current wait
        /// and save finish before the loop ends.
        /// </summary>
        [SerializeField] private bool forceStop;

        private int episodeId;
        private Book bookData;
        private WaitForSeconds delay = null;
        private Coroutine serviceRoutine;

        public bool ForceStop { set { forceStop = value; } }

        #region setup/cleanup
        void Awake()
        {
            this.Observe(Events.BookSaved);
            this.AddObserver<Episode>(Events.EpisodeLoaded);
            this.AddObserver<Book>(Events.BookLoaded);
        }

        void OnDestroy()
        {
            this.StopObserving(Events.BookSaved);
            this.RemoveObserver<Episode>(Events.EpisodeLoaded);
            this.RemoveObserver<Book>(Events.BookLoaded);
        }

        void Start()
        {
            delay = new WaitForSeconds(Config.AutosaveFrequency);
        }
        #endregion

        /// <summary>
        /// Runs one autosave per pass, so saves are spaced by the delay built in Start.
        /// </summary>
        IEnumerator startService()
        {
            while (!forceStop)
            {
                yield return autosaveBook();
            }
        }

        /// <summary>
        /// Stops any running loop before starting a new one, so one loop at most is active and the
        /// delay starts again from zero.
        /// </summary>
        private void restart()
        {
            if (serviceRoutine != null)
            {
                StopCoroutine(serviceRoutine);
            }
            serviceRoutine = StartCoroutine(startService());
        }

        /// <summary>
        /// OnBeforeSerialization changes the shared bookData in place, so OnAfterDeserialization
        /// must run after serializing to return the editor's book to canvas units. The JSON string
        /// is built before that revert, so the request sends the storage-unit form.
        /// </summary>
        IEnumerator autosaveBook()
        {
            yield return delay;
            // serialize and silently save
            IBookDataManipulator manipulator = new AuthoringBookDataManipulator();
            manipulator.OnBeforeSerialization(ref bookData);
            var jsonData = BookSerializer.Serialize(bookData);
            RestManager.SaveBook(episodeId, jsonData, notifySuccess, notifyError, true);
            manipulator.OnAfterDeserialization(ref bookData);
        }

        #region callbacks
        private void notifyError(RestCallError error)
        {
            this.ShowErrorDialog(error.Response.Message);
        }

        private void notifySuccess()
        {
            this.Post(Events.ShowNotification, "book_saved_automatically".T());
        }
        #endregion

        #region IMessageReceiver
        /// <summary>
        /// A save made elsewhere restarts the timer, so an autosave never follows a manual save
        /// sooner than one full delay.
        /// </summary>
        public void onMessageReceived(int messageType)
        {
            if (messageType == (int)Events.BookSaved)
            {
                restart();
            }
        }

        public void onMessageReceived(int messageType, Episode payload)
        {
            if (messageType == (int)Events.EpisodeLoaded)
            {
                // Kept only for the next SaveBook call; a new episode does not restart the loop by
                // itself.
                episodeId = payload.Id;
            }
        }

        public void onMessageReceived(int messageType, Book payload)
        {
            if(messageType == (int)Events.BookLoaded)
            {
                // The same Book instance the editor uses is stored, so each autosave picks up the
                // latest edits without another message.
                bookData = payload;
                restart();
            }
        }
        #endregion
    }
}
