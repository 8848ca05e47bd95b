/*
 * Keeps the authoring page strip in step with the loaded book: one toggle thumbnail per spread,
 * with the front cover first and the back cover last, plus add, remove and hierarchy buttons. Its
 * state is the book, the selected index and the thumbnail list, whose indices must match the
 * book's spread indices. Clicks, inserts, deletes and reorders all change the selection by posting
 * SpreadSelected, and the handler for that message moves the toggle and updates the add button.
 * Drag reorders arrive as ReorderBookPage from the drag handler; the model is swapped here and the
 * strip is rebuilt around the spread on screen.
 */
using System.Collections.Generic;
using Prime31.MessageKitLite;
using Jalnolin.Authoring.Actions;
using Jalnolin.Framework;
using Jalnolin.Framework.Elements;
using Stories.Framework.Api;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui {
    [RequireComponent(typeof(ToggleGroup))]
    public class PageManager : MonoBehaviour, IMessageReceiver, IMessageReceiver<int>, IMessageReceiver<Book>, IMessageReceiver<Episode>, IMessageReceiver<int, int> {
        [SerializeField] GameObject thumbnailPrefab;
        [SerializeField] Transform spreadHolder;
        [SerializeField] Button addSpreadButton;
        [SerializeField] Button spreadHierarchyButton;
        [SerializeField] Button removeSpreadButton;

        /// <summary>
        /// Parallel to bookData.Spreads: thumbnail i shows spread i, so list indices double as
        /// spread indices everywhere below.
        /// </summary>
        List<PageManagerThumbnail> thumbnails = new List<PageManagerThumbnail>();

        Book bookData;
        /// <summary>
        /// Index of the selected spread in both the book and the thumbnail list.
        /// </summary>
        int selectedSpread;
        ToggleGroup toggleGroup;
        bool coverBook;

        /// <summary>
        /// For a cover book the add button is disabled, so no spreads can be inserted.
        /// </summary>
        bool isCoverBook { get { return coverBook; } set { coverBook = value; addSpreadButton.interactable = !value; } }

        void Awake() {
            toggleGroup = GetComponent<ToggleGroup>();

            addSpreadButton.onClick.AddListener(addSpreadClicked);
            spreadHierarchyButton.onClick.AddListener(showSpreadHierarchy);
            removeSpreadButton.onClick.AddListener(removeSpreadClicked);

            this.Observe(Events.BookPageReordered);
            this.AddObserver<Book>(Events.BookLoaded);
            this.AddObserver<int, int>(Events.ReorderBookPage);
            this.AddObserver<int>(Events.SpreadSelected);
            this.AddObserver<Episode>(Events.EpisodeLoaded);

            // The template stays inactive so it never shows in the strip; createThumb activates it
            // only while spawning.
            thumbnailPrefab.SetActive(false);
        }

        public void OnDestroy() {
            this.StopObserving(Events.BookPageReordered);
            this.RemoveObserver<Book>(Events.BookLoaded, Events.BookPageReordered);
            this.RemoveObserver<int, int>(Events.ReorderBookPage);
            this.RemoveObserver<int>(Events.SpreadSelected);
            this.RemoveObserver<Episode>(Events.EpisodeLoaded);
        }

        private void showSpreadHierarchy() {
            this.PostMessage(Events.ShowElementHierarchy);
        }

        private void addSpreadClicked() {
            Framework.Spread newSpread = Framework.Spread.CreateNormal();
            // The new spread goes right after the selected one; for example, with spread 2
            // selected it is inserted at index 2 and the old spreads from index 3 onward move up
            // by one.
            int newSpreadPosition = selectedSpread + 1;

            bookData.Spreads.Insert(selectedSpread + 1, newSpread);

            // Rebuilding renumbers every thumbnail and pre-selects the new one, so the following
            // SpreadSelected post finds the list in its new order.
            populateSpreadList(newSpreadPosition);
            thumbnails[0].IsSelected = false;
            this.Post(Events.SpreadSelected, newSpreadPosition);
        }

        private void removeSpreadClicked() {
            // Index 0 is the front cover and the last index is the back cover; neither can be
            // removed.
            if (selectedSpread == 0 || selectedSpread == thumbnails.Count - 1) {
                this.ShowErrorDialog("delete_covers_error".T());
                return;
            }

            // The index is read when the user confirms, not when the dialog opens.
            this.ShowYesNoDialog("delete_current_spread_prompt".T(), () => deleteSpread(selectedSpread));
        }

        /// <summary>
        /// The parameter shadows the field. The default of -1 means no choice was made, so the
        /// front cover is selected, as after a book loads.
        /// </summary>
        private void populateSpreadList(int selectedSpread = -1) {
            clearSpreads();

            PageManagerThumbnail frontCover = createThumb(0, selectedSpread == 0 || selectedSpread == -1, spreadHolder);
            thumbnails.Add(frontCover);

            for (int i = 1; i < bookData.Spreads.Count - 1; i++) {
                PageManagerThumbnail spread = createThumb(i, i == selectedSpread, spreadHolder);
                thumbnails.Add(spread);
            }

            // The back cover is never pre-selected here, even when it is the selected spread.
            PageManagerThumbnail backCover = createThumb(bookData.Spreads.Count - 1, false, spreadHolder);
            thumbnails.Add(backCover);
        }

        private PageManagerThumbnail createThumb(int position, bool selected, Transform parent) {
            // The template is switched on so the spawned copy starts active and its Awake sets up
            // the toggle before the setters below use it.
            thumbnailPrefab.SetActive(true);

            PageManagerThumbnail thumb = thumbnailPrefab.Spawn<PageManagerThumbnail>(parent);

            thumb.BookType = bookData.Type;
            thumb.ToggleGroup = toggleGroup;
            thumb.SpreadData = bookData.Spreads[position];
            thumb.Position = position;
            // The thumbnail's Start has not run yet, so this initial toggle state fires no
            // OnClick.
            thumb.IsSelected = selected;
            thumb.OnClick += onThumbSelected;

            thumbnailPrefab.SetActive(false);

            return thumb;
        }

        private void clearSpreads() {
            thumbnails.ForEach(x => Destroy(x.gameObject));
            thumbnails.Clear();
        }

        private void updatePageNumbers() {
            // Each thumbnail's Position is reset to its current list index, which keeps page
            // labels and click indices correct after removals.
            thumbnails.ForEach(x => x.Position = thumbnails.IndexOf(x));
        }

        private void onThumbSelected(int thumbPosition) {
            // Setting a toggle in code also raises OnClick. The SpreadSelected handler updates
            // selectedSpread before switching the new toggle on, so that callback finds the two
            // equal here and posts nothing.
            if (selectedSpread != thumbPosition) {
                // Any selected element is cleared first, since it belongs to the spread being
                // left.
                this.Post(Events.ElementSelected, (Element)null);
                this.Post(Events.SpreadSelected, thumbPosition);
            }
        }

        private void deleteSpread(int spreadPosition) {
            bookData.Spreads.RemoveAt(spreadPosition);

            // The thumbnail is removed directly instead of rebuilding the whole strip.
            Destroy(thumbnails[spreadPosition].gameObject);
            
            thumbnails.RemoveAt(spreadPosition);
            // The previous spread becomes selected. For example, deleting spread 3 selects spread
            // 2. The handler first deselects thumbnails[3], which is now the spread that followed
            // the deleted one.
            this.Post(Events.SpreadSelected, spreadPosition - 1);

            updatePageNumbers();
        }

        private void reorderBookPage(int oldIndex, int newIndex) {
            // The model is swapped first and the thumbnails are rebuilt from the reordered list.
            // The action is posted last, because the selection that follows clears the history.
            bookData.Spreads.Swap(oldIndex, newIndex);

            updatePageNumbers();
            selectShownSpread();

            this.PostAction(new RepositionSpreadAction(bookData.Spreads, oldIndex, newIndex));
        }

        /// <summary>
        /// After a swap the spread on screen, the one the selected thumbnail still holds, is
        /// selected again at its new index, so every listener edits the spread it shows.
        /// </summary>
        private void selectShownSpread() {
            // The selected thumbnail's SpreadData is the spread on screen. For example, with
            // spread 2 selected and spreads 2 and 3 swapped, IndexOf returns 3, the strip is
            // rebuilt with 3 selected, and the handler then switches from the stale index 2 to 3.
            int shownSpread = bookData.Spreads.IndexOf(thumbnails[selectedSpread].SpreadData);
            populateSpreadList(shownSpread);
            this.Post(Events.SpreadSelected, shownSpread);
        }

        public void onMessageReceived(int messageType, Book payload) {
            switch ((Events)messageType) {
                case Events.BookLoaded:
                    bookData = payload;
                    // A loaded book opens on its front cover, as the workspace and navigator show it.
                    selectedSpread = 0;
                    // The cover flag comes from EpisodeLoaded and is kept across book loads.
                    addSpreadButton.interactable = !isCoverBook;
                    populateSpreadList();
                    break;
            }
        }

        public void onMessageReceived(int messageType, int payload1, int payload2) {
            switch ((Events)messageType) {
                case Events.ReorderBookPage:
                    reorderBookPage(payload1, payload2);
                    break;
            }
        }

        public void onMessageReceived(int messageType) {
            switch ((Events)messageType) {
                case Events.BookPageReordered:
                    updatePageNumbers();
                    selectShownSpread();
                    break;
            }
        }

        public void onMessageReceived(int messageType, int payload) {
            switch ((Events)messageType) {
                case Events.SpreadSelected:
                    if (selectedSpread != payload) {
                        // The old toggle is switched off explicitly before the index changes,
                        // because both are addressed through the same field.
                        thumbnails[selectedSpread].IsSelected = false;
                        selectedSpread = payload;
                        thumbnails[selectedSpread].IsSelected = true;

                        // Inserting after the back cover would put a spread beyond it, so adding
                        // is disabled while the back cover is selected, and always in a cover book.
                        addSpreadButton.interactable = !isCoverBook && selectedSpread < thumbnails.Count - 1;
                    }
                    break;
            }
        }

        public void onMessageReceived(int messageType, Episode payload) {
            switch ((Events)messageType) {
                case Events.EpisodeLoaded:
                    // The match ignores case, so "Cover" and "COVER" also count; the setter
                    // updates the add button at once.
                    isCoverBook = payload.State.Description.ToLower().Equals("cover");
                    break;
            }
        }
    }
}
