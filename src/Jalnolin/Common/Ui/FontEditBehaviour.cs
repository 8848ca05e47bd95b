/*
 * Sets a Text component's font from WebglUriSettings at start and swaps it whenever a FontLoaded
 * message arrives. Messages are subscribed only when WebglUriSettings.Instance exists, so without
 * it the text keeps its own font.
 */
using Prime31.MessageKitLite;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Common.Ui
{
#pragma warning disable 1591
    [RequireComponent(typeof(Text))]
    [DisallowMultipleComponent]
    public class FontEditBehaviour : MonoBehaviour, IMessageReceiver<Font>
    {
        private Text textComponent;

        private void Start()
        {
            textComponent = GetComponent<Text>();
            if (textComponent == null)
            {
                return;
            }
            if (WebglUriSettings.Instance != null)
            {
                textComponent.font = WebglUriSettings.Instance.Font;
                // Subscribing after the first assignment means a later FontLoaded replaces the
                // settings font.
                this.AddObserver<Font>(Events.FontLoaded);
            }
        }

        private void OnDestroy()
        {
            this.RemoveObserver<Font>(Events.FontLoaded);
        }

        public void onMessageReceived(int messageType, Font payload)
        {
            if (messageType == (int)Events.FontLoaded)
            {
                textComponent.font = payload;
            }
        }
    }
#pragma warning restore 1591
}
