/*
 * Shows and hides a loading overlay with an optional prompt in response to messages.
 * ShowLoadingScreen is handled in three payload forms (none, a prompt key, or a key with format
 * arguments), and all of them go through showLoadingScreen. HideLoadingScreen closes the overlay.
 */
using Prime31.MessageKitLite;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Common.Ui
{
    /// <summary>
    /// Class that implements loading screen functionality.
    /// Listens for message with the event code showLoadingScreen.
    /// Display the string contained in the "payload" of the message in a text element.
    /// Listens for message with the event code hideLoadingScreen.
    /// Hides the loading screen.
    /// </summary>
    public class LoadingScreen : MenuBehaviour, IMessageReceiver, IMessageReceiver<string>, IMessageReceiver<string, string[]>
    {
        [SerializeField]
        private Text textPrompt;

        public override void Awake()
        {
            base.Awake();
            this.Observe(Events.ShowLoadingScreen);
            this.Observe(Events.HideLoadingScreen);

            this.AddObserver<string>(Events.ShowLoadingScreen);
            this.AddObserver<string, string[]>(Events.ShowLoadingScreen);
        }

        private void OnDestroy()
        {
            this.StopObserving(Events.ShowLoadingScreen);
            this.StopObserving(Events.HideLoadingScreen);

            this.RemoveObserver<string>(Events.ShowLoadingScreen);
            this.RemoveObserver<string, string[]>(Events.ShowLoadingScreen);
        }

        /// <summary>
        /// A null message falls back to Config.DefaultLoadingPromptText, and the prompt and any
        /// args go through T before display.
        /// </summary>
        private void showLoadingScreen(string message = null, params string[] args)
        {
            if (message == null)
            {
                message = Config.DefaultLoadingPromptText;
            }
            // The text element is optional; without it, the screen still opens but the prompt is
            // not changed.
            if (textPrompt != null)
            {
                textPrompt.text = message.T(args);
            }
            // IsOpen is set only when it actually changes, so repeated show messages update the
            // prompt without setting the animator and canvas group again.
            if (!IsOpen)
            {
                IsOpen = true;
            }
        }

        private void hideLoadingScreen()
        {
            if (IsOpen)
            {
                IsOpen = false;
            }
        }

        public void onMessageReceived(int messageType, string payload)
        {
            if (messageType == (int)Events.ShowLoadingScreen)
            {
                // Called without extra arguments, so args arrives as an empty array.
                showLoadingScreen(payload);
            }
        }

        public void onMessageReceived(int messageType, string payload1, string[] payload2)
        {
            if (messageType == (int)Events.ShowLoadingScreen)
            {
                showLoadingScreen(payload1, payload2);
            }
        }

        public void onMessageReceived(int messageType)
        {
            switch ((Events)messageType)
            {
                case Events.ShowLoadingScreen:
                    // A show message with no payload uses the default prompt.
                    showLoadingScreen();
                    break;

                case Events.HideLoadingScreen:
                    hideLoadingScreen();
                    break;

            }
        }
    }
}
