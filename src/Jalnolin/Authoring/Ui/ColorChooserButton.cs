/*
 * A button showing a colour swatch that opens the shared ColorPickerWindow, seeded with its
 * current colour. Live picker changes are forwarded through OnColorChanged. Closing without
 * confirming reports the colour from before opening through OnPickerClosed, so listeners can undo
 * a preview. OK updates the swatch and raises OnOkClicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
    [RequireComponent(typeof(Button))]
    public class ColorChooserButton : MonoBehaviour
    {
        [SerializeField] UnityEngine.UI.Image selectedColorImage;
        Button button;
        Color oldColor;
        /// <summary>
        /// Starts white and changes only through the CurrentColor setter, which also recolours the
        /// swatch.
        /// </summary>
        Color currentColor = Color.white;
        public System.Action<Color> OnPickerClosed;
        public System.Action<Color> OnColorChanged;
        public System.Action<Color> OnOkClicked;

        /// <summary>
        /// Must be assigned before the button is clicked, since showColorPicker calls Open on it
        /// without a null check.
        /// </summary>
        public ColorPickerWindow PickerWindow { private get; set; }
        
        public bool interactable
        {
            get => button.interactable;
            set => button.interactable = value;
        }
        
        public Color CurrentColor
        {
            set
            {
                currentColor = value;
                selectedColorImage.color = value;
            }
        }

        void Awake()
        {
            button = GetComponent<Button>();
            button.onClick.AddListener(showColorPicker);
        }

        void showColorPicker()
        {
            // Snapshot taken at open, so closeButtonClicked can report the colour from before any
            // live changes.
            oldColor = currentColor;
            PickerWindow.Open(
                oldColor,
                onOkClicked,
                onPickerColorChanged,
                closeButtonClicked
            );
        }

        void closeButtonClicked()
        {
            if (OnPickerClosed != null)
            {
                OnPickerClosed(oldColor);
            }
        }

        void onPickerColorChanged(Color color)
        {
            if (OnColorChanged != null)
            {
                OnColorChanged(color);
            }
        }
        
        /// <summary>
        /// The confirmed colour becomes the new baseline, and the picker opens on it next time.
        /// </summary>
        void onOkClicked(Color color)
        {
            oldColor = color;
            CurrentColor = color;
            if (OnOkClicked != null)
            {
                OnOkClicked(color);
            }
        }
    }
}
