/*
 * Text element renderer that reads a Text data element into a TextMeshPro component. Setting Data
 * resizes both the object and the text rect to the data size, sets the displayed text and applies
 * the data's font style, or the default style when the data has none. The TextMeshPro reference is
 * found in Awake, so data can only be applied after that.
 */
using Jalnolin.Common;
using Jalnolin.Framework;
using Jalnolin.Framework.Elements;
using UnityEngine;
using FontStyle = Jalnolin.Framework.FontStyle;

namespace Jalnolin.Player.Rendering {
    [RequireComponent(typeof(TMPro.TextMeshProUGUI))]
    public class Text : MonoBehaviour, IElement {
        private Jalnolin.Framework.Elements.Text data;
        private FontStyle defaultFontStyle;
        
        private TMPro.TextMeshProUGUI textMeshPro;

        public Jalnolin.Framework.Elements.Element Data {
            get => data;
            set {
                data = (Jalnolin.Framework.Elements.Text)value;
                updateData(data);
            }
        }
        
        public Vector2 Size { set => textMeshPro.rectTransform.sizeDelta = value; }
        public GameObject Graphic => gameObject;
        /// <summary>
        /// The value must be a FontStyle, or the cast throws.
        /// </summary>
        public object DefaultData { set => defaultFontStyle = (FontStyle)value; }
        public void Awake() {
            textMeshPro = GetComponent<TMPro.TextMeshProUGUI>();
        }
        
        private void updateData(Jalnolin.Framework.Elements.Text data) {
            ((RectTransform)transform).sizeDelta = data.Size;
            textMeshPro.text = data.DisplayedText;
            textMeshPro.rectTransform.sizeDelta = data.Size;
            // An element with no style of its own uses the default passed through DefaultData.
            textMeshPro.UpdateTextStyle(data.Style ?? defaultFontStyle);
        }
    }
}
