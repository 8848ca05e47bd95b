/*
 * A single reusable colour picker dialog that each caller opens with a starting colour and its own
 * callbacks. Open records the callbacks and the element selected at that moment. OK passes the
 * picker's colour to the OK callback. The close and cancel buttons, and selecting a different
 * element, all go through Hide, which runs the close callback first. Either way the window is
 * deactivated and the change and close callbacks are cleared, so a later caller does not receive
 * them.
 */
using System;
using Prime31.MessageKitLite;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
    public class ColorPickerWindow : MonoBehaviour, IPopupDialog, ICenteredDialog, IMessageReceiver<Element>
    {
        [SerializeField] ColorPicker colorPicker;
        [SerializeField] Button closeButton;
        [SerializeField] Button okButton;
        [SerializeField] Button cancelButton;

        Action<Color> onOkClicked;
        Action onWindowClosed;
        Action<Color> onColorChanged;
        /// <summary>
        /// Follows the latest ElementSelected payload even while the window is closed, so Open can
        /// record which element it was opened for.
        /// </summary>
        Element selectedElement;
        Element elementOpenedFor;
        Color oldColor;
        bool isOpen;

        public RectTransform DialogRectTransform => (RectTransform) transform;
        
        
        bool IsOpen
        {
            get => isOpen;

            set
            {
                isOpen = value;
                gameObject.SetActive(value);
                
                // Opening resets the picker to the caller's starting colour, so a previous
                // caller's choice does not carry over.
                if (value)
                {
                    colorPicker.CurrentColor = oldColor;
                }
            }
        }
 
        void Awake()
        {
            this.AddObserver(Events.ElementSelected);
            closeButton.onClick.AddListener(Hide);
            cancelButton.onClick.AddListener(Hide);
            okButton.onClick.AddListener(okClicked);
            colorPicker.onValueChanged.AddListener(colorValueChanged);
        }

        void OnDestroy()
        {
            this.RemoveObserver(Events.ElementSelected);
        }
        
        public void Open(
            Color oldColor,
            Action<Color> onOkClicked,
            Action<Color> onColorChanged = null,
            Action onWindowClosed = null
        )
        {
            this.oldColor = oldColor;
            this.onOkClicked = onOkClicked;
            this.onColorChanged = onColorChanged;
            this.onWindowClosed = onWindowClosed;
            elementOpenedFor = selectedElement;
            IsOpen = true;
        }

        void colorValueChanged(Color color)
        {
            if (onColorChanged != null)
            {
                onColorChanged(color);
            }
        }
        
        void onElementSelected(Element newElement) 
        {
            // Selecting the same element again keeps the window open; another one closes it and
            // rolls the preview back.
            if (isOpen && newElement != elementOpenedFor) 
            {
                Hide();
            }
            selectedElement = newElement;
        }

        void resetWindow() 
        {
            IsOpen = false;
            // onOkClicked is left in place because every Open replaces it.
            onColorChanged = null;
            onWindowClosed = null;
        }

        void okClicked()
        {
            if (onOkClicked != null)
            {
                // The OK path does not call onWindowClosed, so a caller's close callback fires
                // only for closes without confirmation.
                onOkClicked(colorPicker.CurrentColor);
            }
            resetWindow();
        }

        public void Hide()
        {
            if (onWindowClosed != null)
            {
                onWindowClosed();
            }

            resetWindow();
        }

        public void onMessageReceived(int messageType, Element payload)
        {
            if (messageType == (int) Events.ElementSelected)
            {
                onElementSelected(payload);
            }
        }
    }
}
