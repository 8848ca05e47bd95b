/*
 * Scene-wide singleton that exposes the media player pool. A second instance destroys its own
 * GameObject in Awake. Each read of NextFreePlayer takes one player from the pool and discards its
 * index.
 */
using Jalnolin.Common;
using UnityEngine;

namespace Jalnolin.Player.Rendering {
    public class MediaPlayerManager : MonoBehaviour {
        
        [SerializeField]
        private MediaPlayerContainer mediaPlayerContainer;
        
        public static MediaPlayerManager Instance { get; private set; }
        
        public int MaxPlayers => mediaPlayerContainer.PlayerCount;
        
        private void Awake() {
            if (Instance != null) {
                Destroy(gameObject);
                return;
            }
            
            Instance = this;
        }

        public UniversalMediaPlayer NextFreePlayer => mediaPlayerContainer.NextFreeMediaPlayer(out var playerIndex);
    }
}
