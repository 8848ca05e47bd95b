/*
 * On an EditSpreadPlaylist message, opens the playlist dialog with the spread's current playlist
 * IDs. When the dialog returns a list, that list replaces the IDs.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31.MessageKitLite;

namespace Jalnolin.Authoring.Ui {
    [RequireComponent(typeof(Spread))]
    public class PlaylistManager : MonoBehaviour, IMessageReceiver {
        [SerializeField] private PlaylistDialog playlistDialog;

        private Spread spread;

        private void Awake() {
            spread = this.GetComponent<Spread>();
            this.Observe(Events.EditSpreadPlaylist);
        }

        private void OnDestroy() {
            this.StopObserving(Events.EditSpreadPlaylist);
        }

        private void editPlaylist() {
            playlistDialog.Open(spread.Data.PlaylistIds, playlistChanged);
        }

        private void playlistChanged(List<int> playlist) {
            // Clear followed by AddRange changes the existing list in place, so any holder of
            // spread.Data.PlaylistIds sees the new order and contents.
            spread.Data.PlaylistIds.Clear();
            spread.Data.PlaylistIds.AddRange(playlist);
        }

        public void onMessageReceived(int messageType) {
            if (messageType == (int)Events.EditSpreadPlaylist) editPlaylist();
        }
    }
}
