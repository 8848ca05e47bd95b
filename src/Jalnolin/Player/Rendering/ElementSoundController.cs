/*
 * Adds an AudioSource to the element that doesn't loop or play on awake, and loads its clip by
 * sound id from the audio library. On interaction it starts playback only when nothing is playing,
 * so repeated clicks don't restart the sound.
 */
using Jalnolin.Common;
using UnityEngine;

namespace Jalnolin.Player.Rendering {
    public class ElementSoundController : IInteractable {
        private AudioSource audioSource;

        public ElementSoundController(GameObject gameObject) {
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.loop = false;
            audioSource.playOnAwake = false;
        }

        public bool CanInteract => true;

        public void UpdateClip(int soundId) {
            //load audio from library
            audioSource.clip = AudioLibrary.Instance.GetAsset(soundId, 
                clip => {
                    //null checking for async operation
                    if (audioSource != null) {
                        audioSource.clip = clip;
                    }
                });
        }

        public void Interact() {
            if (!audioSource.isPlaying) {
                audioSource.Play();
            }
            
        }

        public void Stop() {
            if (audioSource.isPlaying) {
                audioSource.Stop();
            }
        }
    }
}
