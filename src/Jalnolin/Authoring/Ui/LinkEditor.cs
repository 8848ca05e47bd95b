/*
 * Popup dialog for entering or changing a link in an input field. Open shows it with OK and Cancel
 * callbacks. Edit first pre-fills an existing link, stores a remove callback, then calls Open. OK
 * with an empty field counts as Remove. Closing goes through Hide, which empties the field and
 * posts RefreshToolbar.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
    public class LinkEditor : MonoBehaviour, IPopupDialog, ICenteredDialog
    {
        [SerializeField]
        private InputField linkInputField;
        
        [SerializeField]
        private Button okButton;
        
        [SerializeField]
        private Button cancelButton;
        
        [SerializeField]
        private Button closeButton;
        
        [SerializeField]
        private Button removeButton;

        [SerializeField]
        private Button copyFromHtmlButton;

        private Action<string> onOkClicked;
        private Action onCancelClicked;
        private Action onRemoveClicked;

        private string existingLink;

        public RectTransform DialogRectTransform
        {
            get { return (RectTransform) transform; }
        }

        private void Awake()
        {
            okButton.onClick.AddListener(okClicked);
            cancelButton.onClick.AddListener(cancelClicked);
            closeButton.onClick.AddListener(cancelClicked);
            removeButton.onClick.AddListener(removeClicked);
            copyFromHtmlButton.onClick.AddListener(copyFromHtmlClicked);
        }

        public void Open(Action<string> onOkClicked = null, Action onCancelClicked = null)
        {
            this.onOkClicked = onOkClicked;
            this.onCancelClicked = onCancelClicked;

            gameObject.SetActive(true);
            // Remove is shown only when the field already has text, as when Edit pre-fills it.
            // Hide clears the field, so a later plain Open hides the button.
            removeButton.SetActive(!string.IsNullOrEmpty(linkInputField.text));
        }

        public void Edit(string existingLink, Action<string> onOkClicked = null, Action onRemoveClicked = null, Action onCancelClicked = null)
        {
            this.onRemoveClicked = onRemoveClicked;
            this.existingLink = existingLink;

            linkInputField.text = existingLink;

            // Open runs after the field is filled so its remove-button check sees the existing
            // link.
            Open(onOkClicked, onCancelClicked);
        }

        private void copyFromHtmlClicked()
        {
			// Replaces the field with text read from an element of the hosting web page through
			// the WebGL plugin.
			linkInputField.text = WebglPlugin.GetTextFromParentDocumentElement("stories_copy_paste_text_area");
        }

        private void okClicked()
        {
            // An empty link runs the remove path, which calls the remove callback if any and
            // hides.
            if (string.IsNullOrEmpty(linkInputField.text))
            {
                removeClicked();
                return;
            }

            // Without an OK callback the dialog stays open.
            if (null != onOkClicked)
            {
                onOkClicked(linkInputField.text);
                Hide();
            }
        }

        private void cancelClicked()
        {
            if (null != onCancelClicked)
            {
                onCancelClicked();
            }
            
            Hide();
        }

        private void removeClicked()
        {
            if (null != onRemoveClicked)
            {
                onRemoveClicked();
            }

            Hide();
        }

        public void Hide()
        {
            // Clearing the text keeps a stale link from showing the remove button on the next
            // Open.
            linkInputField.text = null;

            this.PostMessage(Events.RefreshToolbar);

            gameObject.SetActive(false);
        }
    }
}
