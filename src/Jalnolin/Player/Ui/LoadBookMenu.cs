/*
 * Menu that starts loading a book and moves to the main player scene once loading finishes. Awake
 * gives the book cacher a player-side data manipulator, wires the load button and starts observing
 * BookLoaded; OnDestroy stops observing. The load button only posts LoadBook, and the scene change
 * to "player-main" happens when BookLoaded arrives.
 */
using Prime31.MessageKitLite;
using Jalnolin.Common.Ui;
using Common = Jalnolin.Common;
using Jalnolin.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Player.Ui {
    public class LoadBookMenu : Common.Ui.Menu, IMessageReceiver<Book> {
        [SerializeField]
        private Button loadBookButton;
        
        [SerializeField]
        private BookCacher bookCacher;

        public override void Awake() {
            base.Awake();
            loadBookButton.onClick.AddListener(loadBookClicked);
            // Set before any load is requested, so the book is cached in player form.
            bookCacher.Manipulator = new PlayerBookDataManipulator();
            this.AddObserver<Book>(Events.BookLoaded);
        }

        private void OnDestroy() {
            this.RemoveObserver<Book>(Events.BookLoaded);
        }

        private void loadBookClicked() {
            // Loading is handled elsewhere; this menu reacts only to the resulting BookLoaded
            // message.
            this.PostMessage(Events.LoadBook);
        }

        private void showMainScene(Book bookData) {
            // The loaded book is not used here; only the scene change is posted.
            this.Post(Events.ChangeScene, "player-main");
        }

        public void onMessageReceived(int messageType, Book payload) {
            if (messageType == (int) Events.BookLoaded) {
                showMainScene(payload);
            }
        }
    }
}
