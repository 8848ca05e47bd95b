/*
 * Sets or clears an element's locked flag on LockElement and UnlockElement messages, then asks the
 * toolbar to refresh. The flag is the same IsLocked that ElementDragHandler checks, so a locked
 * element cannot be dragged.
 */
namespace Jalnolin.Authoring.Ui
{
    using Framework.Elements;
    using Prime31.MessageKitLite;
    using UnityEngine;

    /// <summary>
    /// Handles locking and unlocking elements
    /// </summary>
    public class ElementLocker : MonoBehaviour, IMessageReceiver<Framework.Elements.Element>
    {
        private void Awake()
        {
            this.AddObserver<Framework.Elements.Element>(Events.LockElement, Events.UnlockElement);
        }

        private void OnDestroy()
        {
            this.RemoveObserver<Framework.Elements.Element>(Events.LockElement, Events.UnlockElement);
        }

        private void lockElement(Framework.Elements.Element elementData)
        {
            // The payload is dereferenced without a check, so the message must carry element data.
            elementData.IsLocked = true;
            // The toolbar is refreshed so that controls depending on the lock state show the new
            // value.
            this.PostMessage(Events.RefreshToolbar);
        }

        private void unlockElement(Framework.Elements.Element elementData)
        {
            elementData.IsLocked = false;
            this.PostMessage(Events.RefreshToolbar);
        }

        public void onMessageReceived(int messageType, Framework.Elements.Element payload)
        {
            switch ((Events) messageType)
            {
                case Events.LockElement:
                    this.lockElement(payload);
                    break;

                case Events.UnlockElement:
                    this.unlockElement(payload);
                    break;
            }
        }
    }
}
