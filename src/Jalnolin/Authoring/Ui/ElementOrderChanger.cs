/*
 * Changes an element's stacking order on BringElementToBack and BringElementToFront messages. It
 * acts on the element named by the latest ElementSelected message by moving that element's
 * transform to the first or last sibling slot. After either move it posts ElementOrderChanged.
 */
namespace Jalnolin.Authoring.Ui
{
    using Prime31.MessageKitLite;
    using UnityEngine;

    public class ElementOrderChanger : MonoBehaviour, IMessageReceiver, IMessageReceiver<Element>
    {
        /// <summary>
        /// Must be set by an ElementSelected message before any order request arrives, because both
        /// moves dereference it.
        /// </summary>
        private Element selectedElement;

        private void Awake()
        {
            this.Observe(Events.BringElementToBack, Events.BringElementToFront);
            this.AddObserver<Element>(Events.ElementSelected);
        }

        private void OnDestroy()
        {
            this.StopObserving(Events.BringElementToBack, Events.BringElementToFront);
            this.RemoveObserver<Element>(Events.ElementSelected);
        }

        private void bringToFront()
        {
            // Unity UI draws later siblings over earlier ones, so the last sibling slot puts the
            // element on top of its siblings.
            this.selectedElement.transform.SetAsLastSibling();
            this.PostMessage(Events.ElementOrderChanged);
        }

        private void sendToBack()
        {
            // The first sibling slot is drawn first, which places the element behind every
            // sibling.
            this.selectedElement.transform.SetAsFirstSibling();
            this.PostMessage(Events.ElementOrderChanged);
        }

        public void onMessageReceived(int messageType)
        {
            switch ((Events) messageType)
            {
                case Events.BringElementToFront:
                    this.bringToFront();
                    break;

                case Events.BringElementToBack:
                    this.sendToBack();
                    break;
            }
        }

        public void onMessageReceived(int messageType, Element payload)
        {
            switch (messageType)
            {
                case (int) Events.ElementSelected:
                    this.selectedElement = payload;
                    break;
            }
        }
    }
}
