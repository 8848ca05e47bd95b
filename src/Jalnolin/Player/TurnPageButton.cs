/*
 * Next or previous page button that shows itself only when a turn in its direction is possible.
 * Both buttons observe the same page requests, so each keeps its own copy of spreadIndex in step,
 * starting from LoginCredentials.Spread. A request moves the index and blocks further clicks until
 * PageTurned arrives. The spread count comes from BookLoaded, so until then totalSpreads is 0 and
 * the next button stays hidden.
 */
using Prime31.MessageKitLite;
using Jalnolin.Common;
using Jalnolin.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Player {
    [RequireComponent(typeof(Button))]
    public class TurnPageButton : MonoBehaviour, IMessageReceiver, IMessageReceiver<Book> {
        public enum Orientation {
            Next, Previous
        }

        /// <summary>
        /// Set on any page request, from either button, and cleared by PageTurned, so no new turn
        /// can be requested mid-transition.
        /// </summary>
        private bool isTransitioning = false;
        
        [SerializeField]
        private Orientation buttonOrientation;
        
        private int totalSpreads;
        
        /// <summary>
        /// <code>spreadIndex</code> refers to the <b>next</b> spread to be shown in context of the next button.
        /// so spreadIndex 0 means that the spread we transition to is the first spread (index 0)
        /// </summary>
        private int spreadIndex;

        private void Awake() {
            GetComponent<Button>().onClick.AddListener(onClick);
            this.AddObserver<Book>(Events.BookLoaded);
            this.Observe(Events.NextPageRequested, Events.PreviousPageRequested, Events.PageTurned);
            spreadIndex = LoginCredentials.Spread;
            updateButton(0);
        }

        private void OnDestroy() {
            this.RemoveObserver<Book>(Events.BookLoaded);
            this.StopObserving(Events.NextPageRequested, Events.PreviousPageRequested, Events.PageTurned);
        }

        public void onClick() {
            if (isTransitioning) {
                return;
            }
            // The click only posts the request; the index moves when the request message comes
            // back through onMessageReceived.
            this.PostMessage(buttonOrientation == Orientation.Next ? Events.NextPageRequested : Events.PreviousPageRequested);
        }

        /// <summary>
        /// With 5 spreads and spreadIndex 3, 3 &lt; 4 so the next button shows; after one more turn
        /// the index is 4 and it hides.
        /// </summary>
        private bool CanTurnNextPage => spreadIndex < totalSpreads - 1;
        private bool CanTurnPreviousPage => spreadIndex > 0;
        
        /// <summary>
        /// The index changes before visibility is checked, so the button reflects the spread being
        /// turned to.
        /// </summary>
        private void updateButton(int indexDiff = 0) {
            spreadIndex += indexDiff;
            switch (buttonOrientation) {
                case Orientation.Next:
                    this.SetActive(CanTurnNextPage);
                    break;
                
                case Orientation.Previous:
                    this.SetActive(CanTurnPreviousPage);
                    break;
                
                default:
                    throw new System.Exception("Invalid button orientation" + buttonOrientation);
            }
        }
        
        public void onMessageReceived(int messageType, Book payload) {
            if (messageType == (int)Events.BookLoaded) {
                totalSpreads = payload.Spreads.Count;
                updateButton();
            }
        }

        public void onMessageReceived(int messageType) {
            switch ((Events)messageType) {
                case Events.NextPageRequested:
                    isTransitioning = true;
                    // A previous request moves the index back by one, which can show this button
                    // again.
                    updateButton(1);
                    break;
                
                case Events.PreviousPageRequested:
                    isTransitioning = true;
                    updateButton(-1);
                    break;

                case Events.PageTurned:
                    isTransitioning = false;
                    break;
            }
        }
    }
}
