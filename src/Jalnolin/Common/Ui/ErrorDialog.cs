using System;
using Prime31.MessageKitLite;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Common.Ui
{
    /// <summary>
    /// Class that implements ErrorDialog functionality.
    /// Receives a message with event code showErrorDialog.
    /// The data for this dialog is an ErrorDialog.Data struct.
    /// This class will display the specified message and provide the Cancel button
    /// (derived classes may hide it).
    /// When the user clicks Cancel, the corresponding delegate is fired.
    /// </summary>
    public class ErrorDialog : MenuBehaviour, IMessageReceiver<ErrorDialog.Data>
    {
        /// <summary>
        /// Struct representing this class's payload.
        /// </summary>
        public struct Data
        {
            public string Title;
            public string Message;
            public System.Action OnCancelButton;
        }

        [SerializeField]
        private Text title;
        
        [SerializeField]
        private Text message;
        
        [SerializeField]
        protected Button cancelButton;
        
        [SerializeField]
        private TranslateMe m_TranslateTitle;
        
        [SerializeField]
        private TranslateMe m_TranslateMessage;

        private Action cancelButtonDelegate;

        /// <summary>
        /// Subclasses change this before calling base.Awake so the observer registers under their
        /// event.
        /// </summary>
        protected Events hookedEvent = Events.ShowErrorDialog;

        public override void Awake()
        {
            base.Awake();
            this.AddObserver<Data>(hookedEvent);

            cancelButton.onClick.AddListener(cancelButtonClicked);
        }

        /// <summary>
        /// Uses hookedEvent, so it must not change after Awake or the wrong observer is removed.
        /// </summary>
        protected virtual void OnDestroy()
        {
            this.RemoveObserver<Data>(hookedEvent);
        }

        protected void Show(Data payload)
        {
            title.text = payload.Title;
            message.text = payload.Message;
            // Runs after the raw text is set; translation is skipped unless both translators are
            // assigned.
            Translate(payload.Title, payload.Message);
            cancelButtonDelegate = payload.OnCancelButton;
            IsOpen = true;
        }

        private void cancelButtonClicked()
        {
            // Delegate runs before the dialog closes.
            if (cancelButtonDelegate != null)
            {
                cancelButtonDelegate();
            }
            IsOpen = false;
        }

        public virtual void onMessageReceived(int messageType, Data payload)
        {
            if (messageType == (int)hookedEvent)
            {
                Show(payload);
            }
        }

        public void Translate(string title, string message)
        {
            if (m_TranslateMessage != null && m_TranslateTitle != null)
            {
                m_TranslateTitle.Translate(title);
                m_TranslateMessage.Translate(message);
            }
        }
    }
}
