/*
 * Video element that takes a player from the shared pool when interacted with and gives it back on
 * Stop or destruction. Interact starts playback with the element's path, loop, mute, volume and
 * speed settings, or stops it if it is playing. Stop posts ReleaseMediaPlayer so the pool requeues
 * the player, and restores the placeholder look.
 */
using Jalnolin.Common;
using Jalnolin.Framework;
using Jalnolin.Framework.Elements;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Player.Rendering {
    [RequireComponent(typeof(RawImage))]
    public class Video : MonoBehaviour, IElement, IAutoPlayable, IInteractable {
        private Jalnolin.Framework.Elements.Video data;
        
        private RawImage rawImage;
        private UniversalMediaPlayer forcedPlayer;

        public Jalnolin.Framework.Elements.Element Data {
            get => data;
            set {
                data = (Jalnolin.Framework.Elements.Video)value;
                updateData(data);
            }
        }

        /// <summary>
        /// Autoplay videos are started by the spread rather than by the user.
        /// </summary>
        public bool CanInteract => !IsAutoPlay;
        public GameObject Graphic => gameObject;

        public Vector2 Size { set => ((RectTransform)transform).sizeDelta = value; }

        public bool IsAutoPlay => data.Autoplay;

        public object DefaultData { set { } }

        public void Awake() {
            rawImage = GetComponent<RawImage>();
        }

        private void OnDestroy() {
            Stop();
        }

        private void updateData(Jalnolin.Framework.Elements.Video data) {
            ((RectTransform)transform).sizeDelta = data.Size;
        }
        
        public void Interact() {
            // While a player is held, interacting only stops a playing video; a held player that
            // is not playing is left as is.
            if (forcedPlayer != null) {
                if (forcedPlayer.IsPlaying) {
                    Stop();
                }
            } else {
                rawImage.color = Color.white;
                // Taking a player here throws if the pool is empty.
                forcedPlayer = MediaPlayerManager.Instance.NextFreePlayer;
                forcedPlayer.RenderingObjects = new[] { gameObject };
                // The pool destroys this helper when the player is released.
                forcedPlayer.gameObject.AddComponent<CustomArVideoCanvasHelper>()._mediaPlayer = forcedPlayer; 
                forcedPlayer.Path = VideoLibrary.Instance.GetPath(data.Id) + "/stream";
                forcedPlayer.Loop = data.Loop;
                forcedPlayer.Mute = data.Mute;
                forcedPlayer.Volume = data.Volume;
                forcedPlayer.PlayRate = data.PlaybackSpeed;
                forcedPlayer.Play();
            }
        }

        public void Stop() {
            if (forcedPlayer != null) {
                forcedPlayer.Stop();
                // The release message lets the pool requeue this player; clearing the field means
                // a later Interact takes a fresh one.
                this.Post(Events.ReleaseMediaPlayer, forcedPlayer);
                forcedPlayer = null;
            }

            rawImage.color = Config.DefaultVideoElementColor;
            rawImage.texture = Config.DefaultVideoPlaceholderTexture;
        }
    }
}
