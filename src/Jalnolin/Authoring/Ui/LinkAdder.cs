/*
 * Sets, changes or removes the link stored on the selected element's data. ElementSelected
 * messages keep track of the target. An insert-link request opens the link editor, and
 * EditElementLink messages apply a link string directly. Every change ends by posting
 * RefreshToolbar.
 */
using UnityEngine;
using Prime31.MessageKitLite;

namespace Jalnolin.Authoring.Ui {
    public class LinkAdder : MonoBehaviour, IMessageReceiver, IMessageReceiver<Element>, IMessageReceiver<string> {
        [SerializeField] private LinkEditor linkEditor;

        private Element selectedElement;

        private void Awake() {
            this.AddObserver<Element>(Events.ElementSelected);
            this.AddObserver<string>(Events.EditElementLink);
            this.Observe(Events.InsertLinkRequested);
        }

        private void OnDestroy() {
            this.RemoveObserver<Element>(Events.ElementSelected);
            this.RemoveObserver<string>(Events.EditElementLink);
            this.StopObserving(Events.InsertLinkRequested);
        }

        private void insertLink() {
            if (selectedElement == null) {
                // With nothing selected, only an error dialog is shown and the editor is not
                // opened.
                this.ShowErrorDialog("error_no_element_selected_minigame".T());
            } else {
                // An empty or null link opens a blank editor. An existing link opens in edit mode,
                // where the third callback calls attachLink with no argument and so clears the
                // link.
                if (string.IsNullOrEmpty(selectedElement.Data.Link))
                    linkEditor.Open(attachLink);
                else
                    linkEditor.Edit(selectedElement.Data.Link, attachLink, () => attachLink());
            }
        }

        private void attachLink(string data = null) {
            // The default null argument removes the link. The toolbar refresh follows every
            // change.
            selectedElement.Data.Link = data;
            this.PostMessage(Events.RefreshToolbar);
        }

        public void onMessageReceived(int messageType) {
            if (messageType == (int)Events.InsertLinkRequested)
                insertLink();
        }
        public void onMessageReceived(int messageType, Element payload) {
            if (messageType == (int)Events.ElementSelected)
                selectedElement = payload;
        }
        public void onMessageReceived(int messageType, string payload) {
            if (messageType == (int)Events.EditElementLink)
                attachLink(payload);
        }
    }
}
