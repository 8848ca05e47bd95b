/*
 * Hosts the single tooltip popup. A ShowTooltip message with a string payload activates the popup
 * and sets its text, and a HideTooltip message without a payload deactivates it. Observers are
 * registered in Awake and removed in OnDestroy.
 */
using Prime31.MessageKitLite;
using UnityEngine;

namespace Jalnolin.Authoring.Ui
{
    public class TooltipDisplay : MonoBehaviour, ICenteredDialog, IMessageReceiver, IMessageReceiver<string>
    {
        [SerializeField] private TooltipPopup popup = null;

        public RectTransform DialogRectTransform
        {
            get
            {
                return (RectTransform) transform;
            }
        }

        private void Awake()
        {
            this.AddObserver(Events.ShowTooltip);
            this.Observe(Events.HideTooltip);
        }

        private void OnDestroy()
        {
            this.RemoveObserver(Events.ShowTooltip);
            this.StopObserving(Events.HideTooltip);
        }

        private void Start()
        {
            // Gives the popup this object's rect as its parent rect, and keeps the popup hidden
            // until the first ShowTooltip arrives.
            this.popup.ParentRect = (RectTransform)transform;
            hideTooltip();
        }

        private void showTooltip(string message)
        {
            this.popup.SetActive(true);
            this.popup.Text = message;
        }

        private void hideTooltip()
        {
            this.popup.SetActive(false);
        }

        public void onMessageReceived(int messageType, string payload)
        {
            switch ((Events)messageType)
            {
                case Events.ShowTooltip:
                    showTooltip(payload);
                    break;
            }
        }

        public void onMessageReceived(int messageType)
        {
            switch ((Events)messageType)
            {
                case Events.HideTooltip:
                    hideTooltip();
                    break;
            }
        }
    }
}
