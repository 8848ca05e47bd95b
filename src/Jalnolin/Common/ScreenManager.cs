/*
 * Listens for the ToggleFullscreen message through MessageKitLite, with and without a bool
 * payload, and sets Screen.fullScreen to match; Awake registers the observers and OnDestroy
 * removes them.
 */
using Prime31.MessageKitLite;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Common
{
	public class ScreenManager : MonoBehaviour, 
		IMessageReceiver,
		IMessageReceiver<bool>
	{
		private void Awake()
		{
		    this
		        .AddObserver<bool>(Events.ToggleFullscreen);
		    this.Observe(Events.ToggleFullscreen);
		}

		private void OnDestroy()
		{
		    this
		        .RemoveObserver<bool>(Events.ToggleFullscreen);
		    this.StopObserving(Events.ToggleFullscreen);
		}

		/// <summary>
		/// A null value flips the current state, while a payload sets it directly, so false always
		/// leaves fullscreen.
		/// </summary>
		private void toggleFullscreen(bool? value = null)
		{
			if(value == null)
				value = !Screen.fullScreen;
			Screen.fullScreen = (bool)value;
		}

        public void onMessageReceived(int messageType)
        {
            if(messageType == (int)Events.ToggleFullscreen)
            {
                toggleFullscreen();
            }
        }

        public void onMessageReceived(int messageType, bool payload)
        {
            if (messageType == (int)Events.ToggleFullscreen)
            {
                toggleFullscreen(payload);
            }
        }
    }
}
