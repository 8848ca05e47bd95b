/*
 * Plays GIF frames on a UI Image. Animate loads the decoded textures as sprites together with
 * their per-frame delays, and Update moves to the next frame once the current frame's delay has
 * passed. A positive loop count stops playback after that many passes, leaving the last frame on
 * screen; zero loops forever.
 */
using System.Collections.Generic;
using Jalnolin.Common;
using static UniGif;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Player.Rendering {
    [RequireComponent(typeof(UnityEngine.UI.Image))]
    public class GifAnimator : MonoBehaviour {
        [SerializeField]
        private float framesPerSecond = 15;
        private float timePerFrame;
        private UnityEngine.UI.Image image;
        private readonly List<Sprite> sprites = new List<Sprite>();
        private readonly List<float> delays = new List<float>();
        private float nextFrameTime;
        private int frameCounter;

        private int loopCount;

        private int currentLoop;
        private bool stopped;
        private bool initialized;
    
        private void Awake() {
            image = GetComponent<UnityEngine.UI.Image>();
            timePerFrame = 1f / framesPerSecond;
        }

        /// <summary>
        /// Animate replaces the frame lists, so the library's one-frame placeholder is dropped when
        /// the loaded GIF arrives.
        /// </summary>
        public void Animate(GifData data) {
            sprites.Clear();
            delays.Clear();
            foreach (GifTexture gifTexture in data.Textures) {
                sprites.Add(gifTexture.m_texture2d.ToSprite());
                delays.Add(gifTexture.m_delaySec);
            }
            loopCount = data.LoopCount;
            image.sprite = sprites[0];
            initialized = true;
            stopped = false;
        }
    
        /// <summary>
        /// Example with three frames and loopCount 2: after Animate shows frame 0, the displayed
        /// frames run 1, 2, 0, 1, 2, and the wrap after the second pass stops on frame 2.
        /// </summary>
        private void Update() {
            if (!initialized || stopped) {
                return;
            }
            if (nextFrameTime > Time.time) {
                return;
            }
            // A single frame stays on screen.
            if (sprites.Count < 2) {
                return;
            }

            if (++frameCounter >= sprites.Count) {
                frameCounter = 0;
                if (loopCount > 0) {
                    if (++currentLoop >= loopCount) {
                        stopped = true;
                        return;
                    } 
                }
         
            }
            image.sprite = sprites[frameCounter];
            // Each frame stays on screen for its own delay.
            nextFrameTime = Time.time + delays[frameCounter];
        }
    }
}
