/*
 * Lets the author pick a saved server status of the current episode and turns it into the working
 * book. A LoadBook message fetches the statuses for the episode id last seen in EpisodeLoaded, and
 * the StatusChooserDialog shows them. The chosen status is deserialized, passed through the
 * manipulator's after-deserialization hook and posted as BookLoaded.
 */
using System.Collections.Generic;
using LanneTra.Utils.RestUtil;
using Prime31.MessageKitLite;
using Jalnolin.Common;
using Jalnolin.Framework;
using Stories.Framework.Api;
using UnityEngine;

namespace Jalnolin.Authoring.Ui
{
    /// <summary>
    /// Loads the data for a book
    /// </summary>
    public class BookLoader : MonoBehaviour, IMessageReceiver, IMessageReceiver<Episode>
    {
        [SerializeField] StatusChooserDialog statusChooser;
        /// <summary>
        /// Stays 0 until an EpisodeLoaded message sets it, so a LoadBook sent before that asks for
        /// the statuses of episode 0.
        /// </summary>
        int episodeId;

        public IBookDataManipulator Manipulator { private get; set; }
        
        void Awake()
        {
            this.Observe(Events.LoadBook);
            ((IMessageReceiver<Episode>) this).AddObserver(Events.EpisodeLoaded);
            // Set in Awake, so a manipulator assigned through the property after Awake replaces
            // this default.
            Manipulator = new AuthoringBookDataManipulator();
        }
        
        void OnDestroy()
        {
            this.StopObserving(Events.LoadBook);
            ((IMessageReceiver<Episode>) this).RemoveObserver(Events.EpisodeLoaded);
        }

        /// <summary>
        /// Shows the load prompt dialog
        /// </summary>
        void showLoadPrompt()
        {
            RestManager.GetStatuses(
                episodeId,
                (responses) => openDialog(responses),
                (error) => { this.ShowErrorDialog(error.Response.Message); }
            );
        }

        /// <summary>
        /// Opens the status chooser dialog
        /// </summary>
        /// <param name="responses">Statuses</param>
        void openDialog(List<StatusResponse> responses)
        {
            statusChooser.Open(responses, loadStatus);
        }

        /// <summary>
        /// Loads a particular status into the update
        /// </summary>
        /// <param name="status">Status to be loaded</param>
        void loadStatus(StatusResponse status)
        {
            var loadedBook = BookSerializer.Deserialize(status.Status);
            // The book is passed by ref, so the hook can replace the instance before it is posted.
            Manipulator.OnAfterDeserialization(ref loadedBook);
            this.Post(Events.BookLoaded, loadedBook);
        }

        public void onMessageReceived(int messageType)
        {
            if (messageType == (int) Events.LoadBook)
            {
                showLoadPrompt();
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
