/*
 * A popup that shows statistics for the current book. It keeps the most recent book posted with
 * BookLoaded and, each time Open is called, runs BookAnalytics.Analyse on it and writes the
 * results into its text fields. Counts are shown as whole numbers and averages with two decimals.
 * The close button only deactivates the object, and the cached book stays until the next
 * BookLoaded replaces it.
 */
using Prime31.MessageKitLite;
using Jalnolin.Common;
using Jalnolin.Framework;
using Jalnolin.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
    public class BookAnalyticsDialog : MonoBehaviour, IPopupDialog, IDragHandlerCoordinator, ICenteredDialog, IMessageReceiver<Book>
    {
        /// <summary>
        /// Composite format with two fixed decimal places in the current culture, e.g. 3.5 becomes
        /// "3.50" and 12 becomes "12.00".
        /// </summary>
        const string DECIMAL_FORMAT = "{0:0.00}";
        [SerializeField] Button closeButton;
        [SerializeField] UnityEngine.UI.Text totalImagesDisplay;
        [SerializeField] UnityEngine.UI.Text totalTextsDisplay;
        [SerializeField] UnityEngine.UI.Text totalVideosDisplay;
        [SerializeField] UnityEngine.UI.Text totalAnimationsDisplay;
        [SerializeField] UnityEngine.UI.Text totalSoundsDisplay;
        [SerializeField] UnityEngine.UI.Text totalLinksDisplay;
        [SerializeField] UnityEngine.UI.Text totalPlaylistsDisplay;
        [SerializeField] UnityEngine.UI.Text wordsPerPageDisplay;
        [SerializeField] UnityEngine.UI.Text wordsInBookDisplay;
        [SerializeField] UnityEngine.UI.Text charactersPerPageDisplay;
        [SerializeField] UnityEngine.UI.Text charactersPerWordDisplay;
        [SerializeField] UnityEngine.UI.Text uniqueWordsDisplay;
        /// <summary>
        /// Last book received through BookLoaded. It is null until one arrives, and Open analyses
        /// whatever is held at that moment.
        /// </summary>
        Book bookData;

        public RectTransform DialogRectTransform => (RectTransform) transform;
        
        public int HoveredIndex { get; private set; }

        void Awake()
        {
            closeButton.onClick.AddListener(Hide);
            this.AddObserver(Events.BookLoaded);
        }

        void OnDestroy()
        {
            this.RemoveObserver(Events.BookLoaded);
        }

        public void Open() 
        {
            gameObject.SetActive(true);
            // Analysis runs on every open rather than on load, so changes made to the same book
            // object after it was loaded are included.
            displayData(BookAnalytics.Analyse(bookData));
        }

        void displayData(Tools.BookAnalyticsResponse response)
        {
            totalImagesDisplay.text = response.totalImages.ToString();
            totalTextsDisplay.text = response.totalTexts.ToString();
            totalVideosDisplay.text = response.totalVideos.ToString();
            totalAnimationsDisplay.text = response.totalAnimations.ToString();
            totalSoundsDisplay.text = response.totalSounds.ToString();
            totalLinksDisplay.text = response.totalLinks.ToString();
            totalPlaylistsDisplay.text = response.totalPlaylists.ToString();
            wordsPerPageDisplay.text = string.Format(DECIMAL_FORMAT, response.wordsPerPage);
            wordsInBookDisplay.text = string.Format(DECIMAL_FORMAT, response.wordsInBook);
            charactersPerPageDisplay.text = string.Format(DECIMAL_FORMAT, response.charsPerPage);
            charactersPerWordDisplay.text = string.Format(DECIMAL_FORMAT, response.charsPerWord);
            uniqueWordsDisplay.text = response.uniqueWords.ToString();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Only BookLoaded is handled, and it replaces the held reference.
        /// </summary>
        public void onMessageReceived(int messageType, Book payload)
        {
            if (messageType == (int) Events.BookLoaded)
            {
                this.bookData = payload;
            }
        }
    }
}
