using System;
using Prime31.MessageKitLite;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Common.Ui
{
    /// <summary>
    /// Class that implements AlertDialog functionality.
    /// Receives a message with event code showYesNoDialog or showOkCancelDialog.
    /// The data for this dialog is an AlertDialog.Data struct.
    /// This class will display the specified message along with the specified buttons based on the event code.
    /// When the user clicks one of the buttons, the corresponding delegate is fired.
    /// Class extends ErrorDialog because it uses the Cancel button.
    /// </summary>
    public class AlertDialog : ErrorDialog, IMessageReceiver<AlertDialog.Data>
    {
        /// <summary>
        /// Struct representing this class's payload.
        /// </summary>
        public struct Data
        {
            public string Title;
            public string Message;
            public System.Action OnCancelButton;
            public System.Action OnOkClicked;
        }

        [SerializeField]
        private Button okButton;
        private Action okButtonDelegate;

        /// <summary>
        /// Must be set before base.Awake, which registers the observer for the hooked event.
        /// </summary>
        public override void Awake()
        {
            hookedEvent = Events.ShowOkCancelDialog;
            base.Awake();

            okButton.onClick.AddListener(okButtonClicked);

            this.AddObserver<Data>(Events.ShowYesNoDialog);
            this.AddObserver<Data>(Events.ShowOkCancelDialog);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.RemoveObserver<Data>(Events.ShowYesNoDialog);
            this.RemoveObserver<Data>(Events.ShowOkCancelDialog);
        }

        private void okButtonClicked()
        {
            // Closes before invoking the delegate, so the delegate can open another dialog without
            // it being closed afterwards.
            IsOpen = false;
            if (okButtonDelegate != null)
            {
                okButtonDelegate();
            }
        }

        public void onMessageReceived(int messageType, Data payload)
        {
            Debug.Log((Events)messageType);
            // Labels are set from the event type, yes/no or ok/cancel, before the dialog is shown.
            okButton.GetComponentInChildren<Text>().text = messageType == (int)Events.ShowYesNoDialog ? "yes".T() : "ok".T();
            cancelButton.GetComponentInChildren<Text>(true).text = messageType == (int)Events.ShowYesNoDialog ? "no".T() : "cancel".T();

            if (messageType == (int)Events.ShowOkCancelDialog || messageType == (int)Events.ShowYesNoDialog)
            {
                okButtonDelegate = payload.OnOkClicked;
                Show(new ErrorDialog.Data
                {
                    Message = payload.Message,
                    Title = payload.Title,
                    OnCancelButton = payload.OnCancelButton
                });
                // A null cancel delegate hides the Cancel button, leaving the dialog with OK only.
                if (payload.OnCancelButton == null)
                {
                    cancelButton.gameObject.SetActive(false);
                }else
                {
                    cancelButton.gameObject.SetActive(true);
                }
            }
        }
    }
}
