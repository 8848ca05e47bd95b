/*
 * Turns a button's own size into a preset page size in centimetres. Awake computes the size once,
 * shows it on the button's label and wires the click, which copies the width and height into the
 * two input fields.
 */
#region

using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Jalnolin.Authoring.Ui
{
    /// <summary>
    /// Sets the definition of the book
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(Button))]
    public class TemplateButton : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private InputField widthField;
        [SerializeField]
        private InputField heightField;

        [SerializeField]
        private float unitsToCm;

        [SerializeField]
        private UnityEngine.UI.Text text;

        private float width;
        private float height;
        #endregion

        #region OnClickHandlers

        public void Awake()
        {
            var size = GetComponent<RectTransform>().sizeDelta;
            // The width is half the rect's width because the rect spans two pages. Example: a size
            // of (400,300) with unitsToCm 0.05 gives a width of 10 and a height of 15, shown as
            // "10 x 15 cm".
            width = (size.x) / 2f * unitsToCm;
            height = size.y * unitsToCm;

            text.text = $"{width} x {height} cm";
            GetComponent<Button>().onClick.AddListener(changeSize);
        }

        private void changeSize()
        {
            // ToString uses the current culture, so the decimal separator follows the system
            // settings.
            widthField.text = width.ToString();
            heightField.text = height.ToString();
        }

        #endregion
    }
}
