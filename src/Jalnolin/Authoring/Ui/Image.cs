/*
 * Shows an image element through a Unity UI Image and keeps its preserve-aspect flag, GIF flag and
 * mirroring in step with the image record. Assigning Data casts the record to the image type and
 * reapplies every setting through setters that also write back into the record. The sprite comes
 * from ImageLibrary, or for a GIF from the first frame in GifLibrary. Each library returns a value
 * at once and may also call back later. Mirroring is applied as a negative local scale on x or y
 * and recorded in the Flip flags.
 */
using Jalnolin.Framework.Elements;
using Jalnolin.Common;
using UnityEngine;
using UImage = UnityEngine.UI.Image;

namespace Jalnolin.Authoring.Ui
{
    [RequireComponent(typeof(UnityEngine.UI.Image))]
    public class Image : MonoBehaviour, IUiElement
    {
        #region Private fields
        private Framework.Elements.Image data;
        private UImage image;
        private bool isGif;
        #endregion

        #region Properties
        public Jalnolin.Framework.Elements.Element Data
        {
            get { return data; }
            set
            {
                // A record of any other element type throws InvalidCastException here.
                data = (Framework.Elements.Image) value;
                updateData(data);
            }
        }

        public Vector2 Size
        {
            set
            {
                if (image != null)
                {
                    image.rectTransform.sizeDelta = value;
                }
            }
        }

        public GameObject Graphic
        {
            get { return gameObject; }
        }

        public bool IsSelected
        {
            // Selection has no visible effect on an image.
            set { }
        }

        public bool PreserveAspect
        {
            get { return image.preserveAspect; }
            set
            {
                data.PreserveAspect = value;
                image.preserveAspect = value;
            }
        }

        public bool IsGif
        {
            get { return isGif; }
            set
            {
                data.IsGif = value;
                isGif = value;
            }
        }

        public bool IsMirroredHorizontaly
        {
            // Reads the state from the Flip flags, not from the scale.
            get { return data.Flip.HasFlag(Framework.Elements.Image.FlipTypes.Horizontal); }
            set
            {
                toggleFlip(Framework.Elements.Image.FlipTypes.Horizontal, value);
                // Sets the x scale to -1 or 1, replacing any other x scale. The y and z scales are
                // kept.
                transform.localScale = new Vector3(value ? -1 : 1, transform.localScale.y, transform.localScale.z);
            }
        }

        public bool IsMirroredVertically
        {
            get { return data.Flip.HasFlag(Framework.Elements.Image.FlipTypes.Vertical); }
            set
            {
                toggleFlip(Framework.Elements.Image.FlipTypes.Vertical, value);
                transform.localScale = new Vector3(transform.localScale.x, value ? -1 : 1, transform.localScale.z);
            }
        }

        /// <summary>
        /// Images ignore the default data that Element passes in.
        /// </summary>
        public object DefaultData { set { } }
        #endregion

        #region Methods
        private void Awake()
        {
            image = GetComponent<UImage>();
        }

        /// <summary>
        /// Each setter called here writes the same value back into the record. The Size setter runs
        /// before Awake has cached image only if the prefab is not yet awake, in which case it does
        /// nothing.
        /// </summary>
        private void updateData(Framework.Elements.Image data)
        {
            Size = data.Size;
            PreserveAspect = data.PreserveAspect;
            IsGif = data.IsGif;
            if (!isGif)
            {
                // The immediate result is shown at once and the callback replaces it when the
                // asset arrives. Unity reports a destroyed component as null, so the check skips a
                // callback that arrives after the object is gone.
                image.sprite = ImageLibrary.Instance.GetAsset(data.Id, (sprite) =>
                {
                    if (image != null)
                    {
                        image.sprite = sprite;
                    }
                });
            }
            else
            {
                // For a GIF only the first frame is shown, both from the immediate result and from
                // the callback.
                // An id no library knows, or a failed fetch, gives no GIF and so no sprite.
                var gif = GifLibrary.Instance.GetAsset(data.Id, (gifData) => {
                    if (image != null)
                    {
                        image.sprite = gifData != null ? gifData.Textures[0].m_texture2d.ToSprite() : null;
                    }
                });
                image.sprite = gif != null ? gif.Textures[0].m_texture2d.ToSprite() : null;
            }
            // Reapplies the flags through the setters so the scale matches them. Setting a flag
            // that is already set leaves Flip unchanged.
            IsMirroredHorizontaly = data.Flip.HasFlag(Framework.Elements.Image.FlipTypes.Horizontal);
            IsMirroredVertically = data.Flip.HasFlag(Framework.Elements.Image.FlipTypes.Vertical);
        }

        public void OnEdit()
        {
        }

        /// <summary>
        /// Sets or clears one bit and leaves the others as they are. For example, with Flip set to
        /// Horizontal | Vertical, clearing Vertical leaves only Horizontal.
        /// </summary>
        private void toggleFlip(Framework.Elements.Image.FlipTypes type, bool value)
        {
            if (value)
            {
                data.Flip |= type;
            }
            else
            {
                data.Flip &= ~type;
            }
        }
        #endregion
    }
}
