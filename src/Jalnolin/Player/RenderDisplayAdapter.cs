/*
 * Drives the page-turning book view: when a book-loaded message carrying book data arrives, it
 * sets up the spread renderer, the cameras, the playlist and a spawned book display, then reacts
 * to next-page and previous-page messages. Four camera slots feed the page materials. Slots 0 and
 * 1 show the current spread and slots 2 and 3 the following one, so every page binding goes
 * through changeRenderedPage and depends on currentSpreadIndex. A turn is split in two:
 * showNextSpread or showPreviousSpread rebinds pages and starts the animation, and the display's
 * turn-end events call the matching finalize method. Each completed turn restarts the playlist,
 * posts PageTurned and may post a 3D room change.
 */
using System;
using System.Linq;
using Prime31.MessageKitLite;
using Jalnolin.Common;
using Jalnolin.Framework;
using Jalnolin.Framework.Input;
using Jalnolin.Player.Display;
using Jalnolin.Player.Rendering;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Book = Jalnolin.Framework.Book;
using Spread = Jalnolin.Player.Rendering.Spread;

namespace Jalnolin.Player {
    public class RenderDisplayAdapter : MonoBehaviour, IMessageReceiver, IMessageReceiver<Book> {
        public static RenderDisplayAdapter Instance;

        [SerializeField]
        private BookRenderer bookRenderer;

        [SerializeField]
        private CameraContainer cameraContainer;

        [SerializeField]
        private GameObject bookPrefab;

        [SerializeField]
        private InputManager inputManager;

        [SerializeField]
        private PlaylistPlayer playlistPlayer;

        private InteractionManager interactionManager;
        
        [SerializeField]
        private Texture2D interactableCursor;
        
        [SerializeField]
        private Texture2D defaultCursor;
        
        [SerializeField]
        private Vector2 defaultCursorHotspot;
        
        private Book bookData;

        private Display.Book bookDisplay;

        private int currentSpreadIndex;

        private readonly Vector2 interactableCursorHotspot = new Vector2(13, 1);

        public int CurrentSpreadIndex => currentSpreadIndex;

        private void Awake() {
             // Keeps one live instance in the static Instance field; a newer adapter destroys the
             // previous component and takes its place.
             if (Instance != null) {
                 Destroy(Instance);
             }
             Instance = this; 
            
            // OnDestroy undoes these subscriptions using the same set of events.
            this.AddObserver<Book>(Events.BookLoaded);
            this.Observe(Events.NextPageRequested, Events.PreviousPageRequested);
        }

        private void OnDestroy() {
            this.RemoveObserver<Book>(Events.BookLoaded);
            this.StopObserving(Events.NextPageRequested, Events.PreviousPageRequested);
        }

        private string currentThreeDRoom;

        /// <summary>
        /// Swaps the cursor every frame depending on whether the interactable hit under the mouse
        /// allows interaction; does nothing until init has created the interaction manager.
        /// </summary>
        private void Update() {
             if (interactionManager == null) {
                 return;
             }
             Vector2 pos = Input.mousePosition;
             IInteractable obj = interactionManager.GetInteractableAtPosition(pos);
             if (obj != null && obj.CanInteract) {
                 Cursor.SetCursor(interactableCursor, interactableCursorHotspot, CursorMode.Auto);
             } else {
                 Cursor.SetCursor(defaultCursor, defaultCursorHotspot, CursorMode.Auto);
             }
        }

        /// <summary>
        /// Order matters: the renderer must spawn its spread window before the camera centers are
        /// taken, and the book display must exist before pages are bound. On spread 0 the left
        /// static page is hidden, and on the last spread the right static page is hidden. The
        /// rotating pages are set to slots 1 and 2 here except when opening on spread 0.
        /// </summary>
        private void init(Book data, int startSpreadIndex = 0) {
            currentSpreadIndex = startSpreadIndex;
            bookData = data;
            bookRenderer.Init(bookData, currentSpreadIndex);
            playlistPlayer.Init(bookData);
            cameraContainer.Init((Vector2) data.Size, bookRenderer.GetSpreadCenter(currentSpreadIndex));
            interactionManager = new InteractionManager(inputManager, cameraContainer.Camera);
            spawnBook();
            postChangeRoom();
            if (currentSpreadIndex == 0) {
                bookDisplay.StaticLeftPage.Hide();
                changeRenderedPage(bookDisplay.StaticRightPage, 1);   
            } else {
                if (currentSpreadIndex == bookData.Spreads.Count - 1) {
                    bookDisplay.StaticRightPage.Hide();
                    changeRenderedPage(bookDisplay.StaticLeftPage, 0);
                    changeRenderedPage(bookDisplay.StaticRightPage, 1);
                }
                else {
                    changeRenderedPage(bookDisplay.StaticLeftPage, 0);
                    changeRenderedPage(bookDisplay.StaticRightPage, 1);
                }
                bookDisplay.RotatingRightPage.Material = cameraContainer[1];
                bookDisplay.RotatingLeftPage.Material = cameraContainer[2];
            }
            // The static right page is bound to slot 1, the current spread, so this starts that
            // spread's autoplay elements.
            bookDisplay.StaticRightPage.RenderedSpread.AutoPlayElements();
            // BookLoaded is posted again, first with the display and then with the interaction
            // manager as payloads, so listeners typed for those payloads receive them.
            this.Post(Events.BookLoaded, bookDisplay);
            this.Post(Events.BookLoaded, interactionManager);
            Debug.Log("SENT INTERACTION MANAGER");
            playlistPlayer.StartPlaylist(currentSpreadIndex);
            this.PostMessage(Events.HideLoadingScreen);
        }

        private void spawnBook() {
            bookDisplay = bookPrefab.Spawn<Display.Book>(transform);
            bookDisplay.BookData = bookData;
            bookDisplay.name = $"Book: {bookData.Name}";
            bookDisplay.OnNextPageTurnEnd += finalizeNextSpread;
            bookDisplay.OnPreviousPageTurnEnd += finalizePreviousSpread;
        }

        /// <summary>
        /// Before the turn, the rotating right page shows the current spread's right side (slot 1)
        /// and the rotating left page the next spread's left side (slot 2). The static right page
        /// already shows the next spread's right side (slot 3), which is revealed as the page
        /// turns. Example: at spread 4, slot 3 maps to spread 5.
        /// </summary>
        private void showNextSpread() {
            Debug.Log("Next page");
            stopElements();
            bookDisplay.RotatingRightPage.Material = cameraContainer[1];
            bookDisplay.RotatingLeftPage.Material = cameraContainer[2];
            changeRenderedPage(bookDisplay.StaticRightPage, 3);

            // When the next spread is the last one, the static right page is hidden.
            if (currentSpreadIndex + 1 == bookData.Spreads.Count - 1) {
                bookDisplay.StaticRightPage.Hide();
            }
            bookDisplay.NextPage();
        }
        
        /// <summary>
        /// Runs when the display reports that the forward turn has finished. The renderer advances
        /// the index first, because repositionCamera and changeRenderedPage both read
        /// currentSpreadIndex; after that, slots 0 and 1 again point at the new current spread.
        /// </summary>
        private void finalizeNextSpread() {
            currentSpreadIndex = bookRenderer.FocusNextSpread();
            repositionCamera();
            changeRenderedPage(bookDisplay.StaticLeftPage, 0);
            changeRenderedPage(bookDisplay.StaticRightPage, 1);
            if (currentSpreadIndex != 0) {
                bookDisplay.StaticLeftPage.Show();
            }
            autoPlayElements();
            playlistPlayer.StopPlaylist();
            playlistPlayer.StartPlaylist(currentSpreadIndex);
            this.PostMessage(Events.PageTurned);
            postChangeRoom();
        }

        /// <summary>
        /// Unlike the forward turn, the index moves back before the animation, and the cameras are
        /// repositioned so slots 0 and 1 show the previous spread and slots 2 and 3 the spread
        /// being left. The static right page takes slot 3 so the old right side stays visible under
        /// the turning page, while the rotating pages keep slots 1 and 2 from the earlier setup.
        /// </summary>
        private void showPreviousSpread() {
            stopElements();
            currentSpreadIndex = bookRenderer.FocusPreviousSpread();
            repositionCamera();
            changeRenderedPage(bookDisplay.StaticLeftPage, 0);
            changeRenderedPage(bookDisplay.StaticRightPage, 3);
            if (currentSpreadIndex == 0) {
                bookDisplay.StaticLeftPage.Hide();
            }
            bookDisplay.PreviousPage();
        }

        /// <summary>
        /// Runs when the backward turn finishes. The index was already changed in
        /// showPreviousSpread, so only the right static page moves back to slot 1 before the usual
        /// spread-change follow-up.
        /// </summary>
        private void finalizePreviousSpread() {
            changeRenderedPage(bookDisplay.StaticRightPage, 1);
            if (currentSpreadIndex != bookData.Spreads.Count) {
                bookDisplay.StaticRightPage.Show();
            }
            autoPlayElements();
            playlistPlayer.StopPlaylist();
            playlistPlayer.StartPlaylist(currentSpreadIndex);
            this.PostMessage(Events.PageTurned);
            postChangeRoom();
        }

        /// <summary>
        /// Both helpers act on the spread at currentSpreadIndex, so stopElements must be called
        /// before the index changes.
        /// </summary>
        private void autoPlayElements() {
            bookRenderer[currentSpreadIndex].AutoPlayElements();
        }

        private void stopElements() {
            bookRenderer[currentSpreadIndex].StopElements();
        }
        
        /// <summary>
        /// Passes the centers of the current and next spreads; a next spread that is missing or not
        /// loaded yields Vector3.zero.
        /// </summary>
        private void repositionCamera() {
            cameraContainer.PositionCameras(bookRenderer.GetSpreadCenter(currentSpreadIndex));
        }

        /// <summary>
        /// An empty room name posts the fallback room every time and clears currentThreeDRoom. A
        /// named room is posted only when it differs from the last one posted.
        /// </summary>
        private void postChangeRoom() {
            // Reads the spread at currentSpreadIndex, so callers run this after the index has been
            // updated.
            string threeDRoomName = bookData.Spreads[currentSpreadIndex].ThreeDRoom; 
            if (string.IsNullOrEmpty(threeDRoomName)) {
                currentThreeDRoom = null;
                this.Post(Events.Change3DRoom, "enviroment");
                return;
            }
            if (!threeDRoomName.Equals(currentThreeDRoom)) {
                currentThreeDRoom = threeDRoomName;
                this.Post(Events.Change3DRoom, threeDRoomName);
            }
        }
        
        /// <summary>
        /// Slots 0 and 1 map to the current spread and slots 2 and 3 to the next; with
        /// currentSpreadIndex 4, slot 2 returns spread 5. The returned entry can be null when that
        /// spread isn't loaded, and any other slot number throws.
        /// </summary>
        private Spread getSpreadAtCamera(int cameraIndex) {
            switch (cameraIndex) {
                case 0:
                    return bookRenderer[currentSpreadIndex];
                case 1:
                    return bookRenderer[currentSpreadIndex];
                case 2:
                    return bookRenderer[currentSpreadIndex + 1];
                case 3:
                    return bookRenderer[currentSpreadIndex + 1];
                default:
                    throw new Exception("requested spread of invalid camera position");
            }
        }
        
        /// <summary>
        /// Binds a display page to one camera slot: it sets the page's material, the spread behind
        /// that slot and the slot number.
        /// </summary>
        private void changeRenderedPage(Display.Page page, int pageIndex) {
            page.Material = cameraContainer[pageIndex];
            page.RenderedSpread = getSpreadAtCamera(pageIndex);
            page.RenderingIndex = pageIndex;
        }

        /// <summary>
        /// Only page requests are handled; any other message type is ignored.
        /// </summary>
        public void onMessageReceived(int messageType) {
            switch ((Events) messageType) {
                case Events.NextPageRequested:
                    showNextSpread();
                    break;
                case Events.PreviousPageRequested:
                    showPreviousSpread();
                    break;
            }
        }

        /// <summary>
        /// The start spread comes from LoginCredentials.Spread, not from the book data.
        /// </summary>
        public void onMessageReceived(int messageType, Book payload) {
            if (messageType == (int) Events.BookLoaded) init(payload, LoginCredentials.Spread);
        }
    }
}
