using Jalnolin.Framework;
using Jalnolin.Framework.Elements;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
    /// <summary>
    /// Class that handles the actions of the view menu.
    /// </summary>
    public class ViewMenuManager : MonoBehaviour
    {
        #region Inspector Variables
        /// <summary>
        /// Reset view button.
        /// </summary>
        [SerializeField] private Button resetViewButton;

        /// <summary>
        /// Book Analytics Button.
        /// </summary>
        [SerializeField] private Button bookAnalyticsButton;

        /// <summary>
        /// Background tools button.
        /// </summary>
        [SerializeField] private Button backgroundToolbarButton;

        /// <summary>
        /// Reference to the book analytics dialog.
        /// </summary>
        [SerializeField] private BookAnalyticsDialog analyticsDialog;

        /// <summary>
        /// Reference to the background tools toolbar.
        /// </summary>
        [SerializeField] private BackgroundToolbar backgroundToolbar;
        #endregion

        #region Unity Methods
        private void Awake()
        {
            // Every button is optional, so one menu layout may omit some of them.
            if (resetViewButton != null)
            {
                resetViewButton.onClick.AddListener(resetViewClicked);
            }
            if (bookAnalyticsButton != null)
            {
                bookAnalyticsButton.onClick.AddListener(bookAnalyticsClicked);
            }
            if (backgroundToolbarButton != null)
            {
                backgroundToolbarButton.onClick.AddListener(showBackgroundToolbar);
            }
        }
        #endregion

        private void showBackgroundToolbar()
        {
            // Posts a null selection first so element toolbars hide before the background toolbar
            // shows.
            this.Post(Events.ElementSelected, (Element)null);
            backgroundToolbar.SetActive(true);
        }

        #region Internal Functions
        /// <summary>
        /// Sends a request to reset page view.
        /// This event is listened to by the workspace.
        /// </summary>
        private void resetViewClicked()
        {
            // Posted as a message with no payload for the workspace to handle.
            this.PostMessage(Events.ResetWorkspaceView);
        }

        /// <summary>
        /// Opens the book analytics dialog.
        /// </summary>
        private void bookAnalyticsClicked()
        {
            analyticsDialog.Open();
        }
        #endregion
    }
}
