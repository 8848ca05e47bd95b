using System;
using Prime31.MessageKitLite;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Common.Ui
{
    /// <summary>
    /// Class that implements InputDialog functionality.
    /// Receives showSaveDialog event code message.
    /// The data for the dialog is of type InputDialog.Data.
    /// This class will display the specified message and provide the OK and Cancel buttons and
    /// an InputField.
    /// When the user clicks OK or Cancel, the corresponding delegate will be fired.
    /// </summary>
    public class InputDialog : MenuBehaviour, IMessageReceiver<InputDialog.Data>
    {
        /// <summary>
        /// Struct representing this class' payload.
        /// </summary>
        public struct Data
        {
            public string Title;
            public string Message;
            public Action<string> OnOkButton;
            public Action OnCancelButton;
        }

        [SerializeField]
        private Text title;
        
        [SerializeField]
        private Text message;
        
        [SerializeField]
        private Button okButton;
        
        [SerializeField]
        private Button cancelButton;
        
        [SerializeField]
        private InputField inputField;
        
        [SerializeField]
        private GameObject errorMessage;

        private Action<string> okButtonDelegate;
        private Action cancelButtonDelegate;

        public override void Awake()
        {
            base.Awake();
            this.AddObserver<Data>(Events.ShowSaveDialog);

            errorMessage.SetActive(false);

            okButton.onClick.AddListener(okButtonClicked);
            cancelButton.onClick.AddListener(cancelButtonClicked);
        }

        public void OnDestroy()
        {
            this.RemoveObserver<Data>(Events.ShowSaveDialog);
        }

        private void cancelButtonClicked()
        {
            if (cancelButtonDelegate != null)
            {
                cancelButtonDelegate();
            }
            IsOpen = false;
        }

        private void okButtonClicked()
        {
            // Empty input keeps the dialog open and shows the error for 1.5 seconds.
            if (string.IsNullOrEmpty(inputField.text))
            {
                errorMessage.SetActive(true);
                // Invoked by name, so renaming hideErrorMessage would silently break this.
                Invoke("hideErrorMessage", 1.5f);
                return;
            }

            if (okButtonDelegate != null)
            {
                okButtonDelegate(inputField.text);
            }
            IsOpen = false;
        }

        private void hideErrorMessage()
        {
            errorMessage.SetActive(false);
        }

        public void onMessageReceived(int messageType, Data payload)
        {
            if (messageType == (int)Events.ShowSaveDialog)
            {
                title.text = payload.Title;
                message.text = payload.Message;
                // Delegates are replaced on every show, so only the latest caller's callbacks
                // fire.
                okButtonDelegate = payload.OnOkButton;
                cancelButtonDelegate = payload.OnCancelButton;
                IsOpen = true;
            }
        }
    }
}
