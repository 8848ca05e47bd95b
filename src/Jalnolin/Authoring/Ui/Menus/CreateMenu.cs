/*
 * Create menu whose buttons post image, text or video creation requests. It keeps the book from
 * the latest BookLoaded message. Before a video request it counts video elements across all
 * spreads and pages and refuses with an error once the count equals the media player limit.
 */
using Prime31.MessageKitLite;
using Jalnolin.Framework;
using Jalnolin.Framework.Elements;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui.Menus
{
    public class CreateMenu : MonoBehaviour, IMessageReceiver<Book>
    {
        [SerializeField]
        private Button createImageButton;

        [SerializeField]
        private Button createTextButton;

        [SerializeField]
        private Button createVideoButton;

        /// <summary>
        /// Set only by BookLoaded, and countVideos reads it, so the video button needs a loaded
        /// book.
        /// </summary>
        private Book bookData;

        void Awake()
        {
            this.AddObserver(Events.BookLoaded);
        }

        void OnDestroy()
        {
            this.RemoveObserver(Events.BookLoaded);
        }

        public void Start()
        {
            createImageButton.onClick.AddListener(createImage);
            createTextButton.onClick.AddListener(createText);
            createVideoButton.onClick.AddListener(createVideo);
        }

        private void createImage()
        {
            this.PostMessage(Events.CreateImageRequested);
        }

        private void createText()
        {
            this.PostMessage(Events.CreateTextRequested);
        }

        private void createVideo()
        {
            // The test is equality: with MaxPlayers 4, a request at count 3 is posted and one at
            // count 4 is refused.
            if (countVideos() == Player.Rendering.MediaPlayerManager.Instance.MaxPlayers)
            {
                ErrorDialogExtensions.ShowErrorDialog(this, "error_video_limit_reached".T());
                return;
            }

            this.PostMessage(Events.CreateVideoRequested);
        }

        private int countVideos()
        {
            // Walks spreads, then pages, then elements, adding one for each Video element.
            int count = 0;

            bookData.Spreads.ForEach(spread =>
            {
                spread.Pages.ForEach(page =>
                {
                    page.Elements.ForEach(element =>
                    {
                        if (element is Jalnolin.Framework.Elements.Video)
                        {
                            count++;
                        }
                    });
                });
            });

            return count;
        }

        public void onMessageReceived(int messageType, Book payload)
        {
            if ((Events)messageType == Events.BookLoaded)
            {
                bookData = payload;
            }
        }
    }
}
