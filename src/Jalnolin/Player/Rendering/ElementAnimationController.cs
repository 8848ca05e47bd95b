/*
 * Plays an element's keyframe animation as a chain: each keyframe is handed to AnimationManager
 * with a completion callback that starts the next one, and a keyframe with a sound plays it on a
 * child audio source. The controller keeps the element's transform from construction time and can
 * restore it after the last keyframe. UpdateData must be called before Interact, since the
 * keyframes start unset. Stop halts only the most recently started animation and the audio.
 */
using System.Collections;
using System.Collections.Generic;
using Jalnolin.Common;
using Jalnolin.Framework;
using UnityEngine;
using Keyframe = Jalnolin.Framework.Keyframe;

namespace Jalnolin.Player.Rendering {
    public class ElementAnimationController  : IAutoPlayable, IInteractable {
        private bool isAutoplay;
        private bool isResetOnEnd;
        private List<Keyframe> keyframes;
        private Element element;
        private string animationName;
        private AudioSource audioSource;
        private Vector2 originalPosition;
        private Vector2 originalSize;
        private float originalRotation;

        private int currentFrame = 1;
        
        /// <summary>
        /// Built from Element.Data after the new data was stored, so the originals are the
        /// transform of the data that created the controller; later UpdateData calls don't change
        /// them.
        /// </summary>
        public ElementAnimationController(Element element) {
            this.element = element;
            originalPosition = (Vector2) element.Data.Position;
            originalSize = (Vector2) element.Data.Size;
            originalRotation = element.Data.Rotation;
            var audioObject = new GameObject("AnimationAudioSource");
            audioObject.transform.SetParent(element.transform);
            audioSource = audioObject.AddComponent<AudioSource>();
        }

        public bool IsAutoPlay => isAutoplay;
        
        /// <summary>
        /// Autoplay animations report themselves as not interactable.
        /// </summary>
        public bool CanInteract => !isAutoplay;

        public void UpdateData(Framework.Animation data) {
            isAutoplay = data.IsAutoplay;
            keyframes = data.Keyframes;
            isResetOnEnd = data.IsResetOnEnd;
        }

        /// <summary>
        /// Restarts from the first keyframe on every call, even while a chain is running.
        /// </summary>
        public void Interact() {
            currentFrame = 0;
            playFrame(0);
        }

        /// <summary>
        /// Example with three keyframes: frames 0, 1 and 2 play in turn, then the callback asks for
        /// frame 3, which is out of range, and the transform is reset if IsResetOnEnd is set. With
        /// no keyframes, Interact goes straight to that end branch.
        /// </summary>
        private void playFrame(int frameIndex) {
            if (!keyframes.InRange(frameIndex)) {
                if (isResetOnEnd) {
                    element.StartCoroutine(resetTransform());
                }
                return;
            }
            //get from data or last keyframe
            Keyframe from;
            // Frame 0 animates from the element's data transform; later frames start where the
            // previous keyframe ended.
            if (frameIndex == 0) {
                from = new Keyframe {
                    Position = element.Data.Position,
                    Rotation = element.Data.Rotation,
                    Size = element.Data.Size,
                };
            } else {
                from = keyframes[frameIndex -  1];
            }

            //access current keyframe range
            var to = keyframes[frameIndex];
            //play and set current animation id
            animationName = AnimationManager.Instance.AnimateElement(element.gameObject, new AnimationManager.AnimationData{
                Position = new AnimationManager.Vector3Range {
                    From = (Vector3) from.Position,
                    To = (Vector3) to.Position
                },
                Size = new AnimationManager.Vector3Range {
                    From = (Vector3) from.Size,
                    To = (Vector3) to.Size
                },
                Rotation = new AnimationManager.FloatRange {
                    From = from.Rotation,
                    To = to.Rotation
                },
                Duration = to.Duration,
                Delay = to.Delay
            }, () => playFrame(currentFrame += 1));
            // The keyframe's sound starts as soon as the animation is handed over, not after its
            // Delay.
            playSound(to);
        }
        
        private void playSound(Keyframe currentFrameData) {
            // A keyframe without a sound id leaves the audio source untouched.
            if (currentFrameData.Sound.Id == null) {
                return;
            }
            audioSource.loop = currentFrameData.Sound.Loop;
            //load audio from library
            audioSource.clip = AudioLibrary.Instance.GetAsset(currentFrameData.Sound.Id.Value,
                clip => {
                    //null checking for async operation
                    if (audioSource != null) {
                        audioSource.clip = clip;
                        audioSource.Play();
                    }
                });
            // A clip the library returns right away plays at once; otherwise the callback sets and
            // plays it when loading finishes.
            if (audioSource.clip != null) {
                audioSource.Play();
            }
        }

        /// <summary>
        /// Waits for the end of the frame, then restores through Element's setters so both the
        /// graphic and the rect transform are resized.
        /// </summary>
        private IEnumerator resetTransform() {
            yield return new WaitForEndOfFrame();
            element.Position = (Framework.Float2) originalPosition;
            element.Rotation = originalRotation;
            element.Size = (Framework.Float2) originalSize;
                
        }

        public void Stop() {
            AnimationManager.Instance.StopAnimation(animationName);
            audioSource.Stop();
        }
    }
}
