/*
 * Shows the open project's details in the authoring UI. Awake subscribes to the EpisodeLoaded and
 * BookLoaded messages, and OnDestroy removes both subscriptions so no destroyed object stays
 * registered. Each message fills its own labels: the book sets the version, and the episode sets
 * the title and state.
 */
using Prime31.MessageKitLite;
using Jalnolin.Framework;
using Jalnolin.Framework.Input;
using UnityEngine;
using UnityEngine.UI;
using Stories.Framework.Api;

namespace Jalnolin.Authoring.Ui
{
    /// <summary>
    /// The information about the currently opened project (i.e. book title, version of the player, etc.)
    /// </summary>
    public class ProjectInfo : MonoBehaviour, IMessageReceiver<Book>, IMessageReceiver<Episode>
    {
        #region Fields

        [SerializeField]
        private UnityEngine.UI.Text projectName;
        [SerializeField]
        private UnityEngine.UI.Text episodeType;
        [SerializeField]
        private UnityEngine.UI.Text projectVersion;
        #endregion

        #region Private methods

        /// <summary>
        /// Sets the data about the currently opened project
        /// </summary>
        /// <param name="data">contains the definition of the project</param>
        private void fillInfo(Book data)
        {
            // Prefixes the version with "v", so a Version of 3 shows "v3".
            projectVersion.text = $"v{data.Version}";
        }

        #endregion

        #region Unity

        public void Awake()
        {
            this.AddObserver<Episode>(Events.EpisodeLoaded);
            this.AddObserver<Book>(Events.BookLoaded);
        }

        public void OnDestroy()
        {
            this.RemoveObserver<Episode>(Events.EpisodeLoaded);
            this.RemoveObserver<Book>(Events.BookLoaded);
        }

        #endregion

        #region message handling

        private void fillInfo(Episode episode)
        {
            projectName.text = episode.Title;
            // Lower-cases the state description inside brackets, so "Draft" shows "[draft]".
            episodeType.text = $"[{episode.State.Description.ToLower()}]";
        }

        public void onMessageReceived(int messageType, Book payload)
        {
            // Other messages carrying a Book payload are ignored, so only the BookLoaded event
            // updates the labels.
            if (messageType != (int)Events.BookLoaded)
            {
                return;
            }
            fillInfo(payload);
        }

        public void onMessageReceived(int messageType, Episode payload)
        {
            // Ignores any Episode message other than EpisodeLoaded.
            if (messageType != (int)Events.EpisodeLoaded)
            {
                return;
            }
            fillInfo(payload);
        }
        #endregion
    }
}
