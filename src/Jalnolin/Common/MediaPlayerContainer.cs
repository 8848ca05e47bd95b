/*
 * Keeps a fixed-size pool of media players, spawned from a prefab as children of this object in
 * Start. A caller takes a player with NextFreeMediaPlayer, which removes it from the free queue
 * and reports its position in the full list. A player goes back to the pool through unloadPlayer,
 * either called directly or when a ReleaseMediaPlayer message carrying that player arrives. The
 * message observer is registered in Awake and removed in OnDestroy.
 */
using System.Collections.Generic;
using Prime31.MessageKitLite;
using UnityEngine;

namespace Jalnolin.Common {
    public class MediaPlayerContainer : MonoBehaviour, IMessageReceiver<UniversalMediaPlayer> {
        [SerializeField]
        private GameObject mediaPlayerPrefab;

        [SerializeField] private int playerCount = 2;
        
        public int PlayerCount => playerCount;
        
        /// <summary>
        /// Holds every spawned player in spawn order, so a player's index stays the same while it
        /// moves in and out of the free queue.
        /// </summary>
        private List<UniversalMediaPlayer> totalPlayers = new List<UniversalMediaPlayer>();
        private Queue<UniversalMediaPlayer> freePlayers = new Queue<UniversalMediaPlayer>();

        private void Awake() {
            this.AddObserver(Events.ReleaseMediaPlayer);
        }

        private void Start() {
            for (var i = 0; i < playerCount; i++) {
                var player = mediaPlayerPrefab.Spawn<UniversalMediaPlayer>(transform, false);
                totalPlayers.Add(player);
                freePlayers.Enqueue(player);
            }
        }
        
        private void OnDestroy() {
            this.RemoveObserver(Events.ReleaseMediaPlayer);
        }
        
        /// <summary>
        /// Queue.Dequeue throws when no player is free, so more than PlayerCount players can't be
        /// out at once, and none can be taken before Start has filled the queue.
        /// </summary>
        public UniversalMediaPlayer NextFreeMediaPlayer(out int playerIndex) {
            var newMediaPlayerInstance = freePlayers.Dequeue();
            playerIndex = totalPlayers.IndexOf(newMediaPlayerInstance);
            return newMediaPlayerInstance;
        }

        public void unloadPlayer(int playerIndex) {
            // An index outside the list is ignored rather than throwing.
            if (totalPlayers.InRange(playerIndex)) {
                unloadPlayer(totalPlayers[playerIndex]);
            }
        }
        
        /// <summary>
        /// Destroying the helper detaches the player from its last video before requeueing it;
        /// callers must release a player only once, or it is queued twice.
        /// </summary>
        public void unloadPlayer(UniversalMediaPlayer player) {
            if (player != null) {
                Destroy(player.GetComponent<CustomArVideoCanvasHelper>());
                freePlayers.Enqueue(player);
            }
        }
        
        public void onMessageReceived(int messageType, UniversalMediaPlayer payload) {
            if (messageType == (int) (Events.ReleaseMediaPlayer)) {
                unloadPlayer(payload);
            }
        }
    }
}
