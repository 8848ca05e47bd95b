/*
 * Shows a menu loading overlay while any requester still needs it. Each EnableMenuLoadingScreen
 * message shows the overlay and is counted. Each DisableMenuLoadingScreen message cancels one
 * pending enable, and the overlay hides only when disables catch up with enables.
 */
using Prime31.MessageKitLite;
using Jalnolin.Common;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jalnolin.Common
{
    public class MenuLoadingScreen : MonoBehaviour, IMessageReceiver
    {
        [SerializeField]
        private GameObject m_LoadingScreen;

        /// <summary>
        /// Both lists serve only as counts; their bool values are never read.
        /// </summary>
        [SerializeField]
        private List<bool> enableLoadingQueue = new List<bool>();

        [SerializeField]
        private List<bool> disableLoadingQueue = new List<bool>();

        private void Awake()
        {
            this.Observe(Events.EnableMenuLoadingScreen);
            this.Observe(Events.DisableMenuLoadingScreen);
        }

        private void OnDestroy()
        {
            this.StopObserving(Events.EnableMenuLoadingScreen);
            this.StopObserving(Events.DisableMenuLoadingScreen);
        }

        private void setLoadingActivity(bool activity)
        {
            Debug.LogFormat("Menu Loading Screen Activity set to {0}", activity);
            if (activity)
            {
                enableLoadingQueue.Add(true);
                m_LoadingScreen.SetActive(true);
            }
            else
            {
                disableLoadingQueue.Add(true);

                // For example, two enables then one disable give counts 2 and 1, so one of each is
                // removed and the overlay stays. The next disable gives 1 and 1, which clears both
                // and hides it. A disable with no pending enable also hides it.
                if (disableLoadingQueue.Count < enableLoadingQueue.Count)
                {
                    enableLoadingQueue.RemoveAt(enableLoadingQueue.Count - 1);
                    disableLoadingQueue.RemoveAt(disableLoadingQueue.Count - 1);
                }
                else
                {
                    disableLoadingQueue.Clear();
                    enableLoadingQueue.Clear();
                    m_LoadingScreen.SetActive(false);
                }
            }
        }

        public void onMessageReceived(int messageType)
        {
            switch ((Events)messageType)
            {
                case Events.EnableMenuLoadingScreen:
                    setLoadingActivity(true);
                    break;

                case Events.DisableMenuLoadingScreen:
                    setLoadingActivity(false);
                    break;
            }
        }
    }
}
