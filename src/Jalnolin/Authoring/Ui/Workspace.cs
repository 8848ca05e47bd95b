/*
 * Shows one spread of the loaded book at a time. A BookLoaded message stores the book and its page
 * size, then selects spread 0. A SpreadSelected message selects the spread at the given index.
 * Selecting a spread sizes the container, shows the separator only for two-page spreads, clears
 * the old contents, applies the book's default settings and data, then posts a null selection.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Prime31.MessageKitLite;
using Jalnolin.Framework;

namespace Jalnolin.Authoring.Ui {
    public class Workspace : MonoBehaviour, IMessageReceiver<Book>, IMessageReceiver<int> {
        private Book bookData;
        public Book BookData {
            // Write-only. The book is also replaced whenever a BookLoaded message arrives.
            set { bookData = value; }
        }

        [SerializeField] private UnityEngine.UI.Image separator;
        [SerializeField] private Spread spreadContainer;

        private Vector2 currentPageSize;
        private Framework.Spread currentSpread;
        
        private float separatorWidth;

        public void Awake() {
            // The separator's width is read once here and reused for every two-page layout.
            separatorWidth = separator.GetComponent<RectTransform>().sizeDelta.x;
            this.AddObserver<Book>(Events.BookLoaded);
            this.AddObserver<int>(Events.SpreadSelected);
        }

        public void OnDestroy() {
            this.RemoveObserver<Book>(Events.BookLoaded);
            this.RemoveObserver<int>(Events.SpreadSelected);
        }

        private void selectSpread(int spreadIndex) {            
            // The index is used as given, without a bounds check.
            currentSpread = bookData.Spreads[spreadIndex];
            separator.gameObject.SetActive(currentSpread.Pages.Count == 2);
            
            // Resizing of the spread container
            float width = currentPageSize.x * currentSpread.Pages.Count;
            // Width is the page width times the page count, plus the separator for two pages. For
            // example, 800-wide pages with a 10-wide separator give 1610 for two pages and 800 for
            // one.
            if (currentSpread.Pages.Count == 2) width += separatorWidth;
            spreadContainer.RectTransform.sizeDelta = new Vector2(width, currentPageSize.y);
            spreadContainer.Resize(currentSpread.Type, currentPageSize);
            // Elements are stopped and the container is cleared before the new spread data is
            // assigned.
            spreadContainer.StopElements();
            spreadContainer.Clear();

            // Setting the default page settings
            spreadContainer.DefaultPageSettings = bookData.Settings;
            // Defaults are applied before Data is set.
            spreadContainer.DefaultFontSettings = bookData.Settings.Font;

            spreadContainer.Data = currentSpread;
            // Posting a null element deselects everything, so selection-tracking components drop
            // elements from the previous spread.
            this.Post(Events.ElementSelected, (Element)null);
        }

        public void onMessageReceived(int messageType, Book payload) {
            if (messageType == (int)Events.BookLoaded) {
                bookData = payload;
                currentPageSize = payload.Size;
                selectSpread(0);
            }
        }
        public void onMessageReceived(int messageType, int payload) {
            if (messageType == (int)Events.SpreadSelected) selectSpread(payload);
        }
    }
}
