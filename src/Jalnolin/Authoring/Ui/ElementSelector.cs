/*
 * Keeps IsSelected true on at most one element: the one named by the latest ElementSelected
 * message. A null payload deselects everything.
 */
namespace Jalnolin.Authoring.Ui
{
    using Prime31.MessageKitLite;
    using UnityEngine;

    /// <summary>
    /// Handles changing the outline around the currently selected element
    /// </summary>
    public class ElementSelector : MonoBehaviour, IMessageReceiver<Element>
    {
        /// <summary>
        /// The element currently flagged as selected. It is needed so its flag can be cleared when
        /// the selection changes.
        /// </summary>
        private Element selectedElement;

        public void Awake()
        {
            this.AddObserver<Element>(Events.ElementSelected);
        }

        public void OnDestroy()
        {
            this.RemoveObserver<Element>(Events.ElementSelected);
        }

        private void selectElement(Element element)
        {
            // The previous element's flag is cleared before the new one is set, so two elements
            // are never flagged at once.
            if (this.selectedElement != null)
            {
                this.selectedElement.IsSelected = false;
            }

            if (element != null)
            {
                element.IsSelected = true;
            }

            this.selectedElement = element;
        }

        /// <summary>
        /// Receives messages and performs behaviours based on message type
        /// </summary>
        public void onMessageReceived(int messageType, Element payload)
        {
            switch (messageType)
            {
                case (int) Events.ElementSelected:
                    // Repeating the current selection is ignored, which also means a repeated null
                    // does nothing.
                    if (selectedElement != payload)
                    {
                        this.selectElement(payload);
                    }

                    break;
            }
        }
    }
}
