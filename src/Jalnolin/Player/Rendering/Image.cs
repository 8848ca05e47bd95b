/*
 * Renders an image element on a UI Image. Assigning Data sizes the rect transform, loads either a
 * still sprite from ImageLibrary or a GIF driven by a GifAnimator, and applies aspect preservation
 * and flipping. Library lookups return whatever is available now and call back when loading
 * completes, and each callback checks that its target still exists.
 */
using System.Security.Cryptography;
using Jalnolin.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Player.Rendering {
    [RequireComponent(typeof(UnityEngine.UI.Image))]
    public class Image : MonoBehaviour, IElement {
        private Framework.Elements.Image data;
        private UnityEngine.UI.Image image;

        public Jalnolin.Framework.Elements.Element Data {
            get { return data; }
            set {
                data = (Framework.Elements.Image) value;
                updateData(data);
            }
        }

        public Vector2 Size {
            set {
                if (image != null) {
                    image.rectTransform.sizeDelta = value;
                }
            }
        }

        public GameObject Graphic => this.gameObject; 
        /// <summary>
        /// Default data is accepted and ignored.
        /// </summary>
        public object DefaultData {
            set {  }
        }

        public void Awake() {
            image = GetComponent<UnityEngine.UI.Image>();
        }

        private void updateData(Framework.Elements.Image data) {
            ((RectTransform) transform).sizeDelta = (Vector2) data.Size;
            if (!data.IsGif) {
                // The returned sprite is assigned right away; the callback replaces it once the
                // asset finishes loading.
                image.sprite = ImageLibrary.Instance.GetAsset(data.Id, 
                    sprite => {
                        //null checking for async operation
                        if (image != null) {
                            image.sprite = sprite;
                        }
                    });
            } else {
                setupGifAnimator(data.Source);
            }

            image.preserveAspect = data.PreserveAspect;
            // Each flip flag sets the scale on that axis to -1; for example, Horizontal alone
            // gives a scale of (-1, 1, 0).
            image.transform.localScale = new Vector3(data.Flip.HasFlag(Framework.Elements.Image.FlipTypes.Horizontal) ? -1 : 1,
                                                     data.Flip.HasFlag(Framework.Elements.Image.FlipTypes.Vertical) ? -1 : 1,
                                                     0);
        }

        /// <summary>
        /// Reuses a GifAnimator already on the object or adds one. The GIF is looked up by the
        /// element's Id: a cached result is animated at once, and a later load arrives through the
        /// callback.
        /// </summary>
        private void setupGifAnimator(string name) {
            var script = GetComponent<GifAnimator>() ?? gameObject.AddComponent<GifAnimator>();
            var cachedGif = GifLibrary.Instance.GetAsset(this.data.Id, (gifData) => {
                    //null checking for async operation
                    if (script != null) {
                        script.Animate(gifData);
                    }
            });
            if (cachedGif != null) {
                script.Animate(cachedGif);
            }
        }
    }
}
