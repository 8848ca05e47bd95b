/*
 * Shows the page numbers of the current spread and steps between spreads with the previous and
 * next buttons. The buttons do not change the page themselves: they post SpreadSelected, which
 * this component also receives, so the display and other listeners change together. BookLoaded
 * stores the book and resets the display to spread 0, so a book must arrive before the buttons are
 * used. Both observers are removed in OnDestroy.
 */
using Prime31.MessageKitLite;
using Jalnolin.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
    public class SpreadNavigator : MonoBehaviour, IMessageReceiver<int>, IMessageReceiver<Book>
    {
        #region Fields

        [SerializeField]
        private UnityEngine.UI.Text pageNumbersDisplay;

        [SerializeField]
        private Button previousSpreadButton;

        [SerializeField]
        private Button nextSpreadButton;

        private Book bookData;
        /// <summary>
        /// Changed only in changePage, after the page label has been written.
        /// </summary>
        private int currentSpread;

        #endregion

        #region Unity

        private void Awake()
        {
            this.AddObserver<int>(Events.SpreadSelected);
            this.AddObserver<Book>(Events.BookLoaded);
            previousSpreadButton.onClick.AddListener(previousSpreadClicked);
            nextSpreadButton.onClick.AddListener(nextSpreadClicked);
        }

        private void OnDestroy()
        {
            this.RemoveObserver<int>(Events.SpreadSelected);
            this.RemoveObserver<Book>(Events.BookLoaded);
        }

        #endregion

        #region Callbacks

        private void previousSpreadClicked()
        {
            // At spread 0, index -1 is out of range, so nothing is posted.
            if (bookData.Spreads.InRange(currentSpread -1))
            {
                this.Post(Events.SpreadSelected, currentSpread -1);
            }
        }

        private void nextSpreadClicked()
        {
            if (bookData.Spreads.InRange(currentSpread + 1))
            {
                this.Post(Events.SpreadSelected, currentSpread + 1);
            }
        }
        #endregion

        #region Private methods

        private void initBook(Book bookData)
        {
            this.bookData = bookData;
            // Every newly loaded book starts at its first spread, so the book needs at least one
            // spread.
            changePage(0);
        }

        private void changePage(int newSpreadIndex)
        {
            // The index is not checked here, so a SpreadSelected payload must be a valid spread
            // index.
            var newSpread = bookData.Spreads[newSpreadIndex];

            string text;
            switch (newSpread.Type)
            {
                case Framework.Spread.Types.Normal:
                    // A normal spread shows two pages, so spread 3 shows "6 - 7".
                    text = string.Format("{0} - {1}", newSpreadIndex * 2, newSpreadIndex * 2 + 1);
                    break;
                case Framework.Spread.Types.FrontCover:
                    // The front cover shows a single page number: at index 0 the label is "1".
                    text = string.Format("{0}", newSpreadIndex * 2 + 1);
                    break;
                case Framework.Spread.Types.BackCover:
                    // The back cover shows its left page only, so index 5 shows "10".
                    text = string.Format("{0}", newSpreadIndex * 2);
                    break;
                default:
                    text = string.Empty;
                    break;
            }

            pageNumbersDisplay.text = text;
            currentSpread = newSpreadIndex;
        }

        #endregion

        #region MessageKit

        public void onMessageReceived(int messageType, int payload)
        {
            // Ignores int messages other than SpreadSelected.
            if (messageType != (int)Events.SpreadSelected)
            {
                return;
            }
            changePage(payload);
        }

        public void onMessageReceived(int messageType, Book payload)
        {
            if (messageType != (int)Events.BookLoaded)
            {
                return;
            }
            initBook(payload);
        }

        #endregion
    }
}
