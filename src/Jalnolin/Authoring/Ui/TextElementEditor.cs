/*
 * Opens the text editor for a Text that an EditText message names. On confirm, it posts a
 * TextContentsAction for the selected element and then updates the displayed text.
 */
using UnityEngine;
using Prime31.MessageKitLite;
using Jalnolin.Authoring.Actions;

namespace Jalnolin.Authoring.Ui {
    public class TextElementEditor : MonoBehaviour, IMessageReceiver<Text>, IMessageReceiver<Element> {
        [SerializeField] private TextEditor textEditor;

        private Text editedText;
        private Element selectedElement;

        private void Awake() {
            this.AddObserver<Text>(Events.EditText);
            this.AddObserver<Element>(Events.ElementSelected);
        }

        private void OnDestroy() {
            this.RemoveObserver<Text>(Events.EditText);
            this.RemoveObserver<Element>(Events.ElementSelected);
        }

        private void editText(Text text) {
            editedText = text;
            // Remembers which Text is being edited, so changeText writes to it and the selection
            // filter below can recognise it.
            textEditor.Open(text.DisplayedText, changeText);
        }

        private void changeText(string newText) {
            // The action is built from selectedElement, not from editedText. Which element it
            // targets therefore depends on the selection filter.
            this.PostAction(new TextContentsAction(selectedElement, newText));
            editedText.DisplayedText = newText;
        }
        
        public void onMessageReceived(int messageType, Text payload) {
            if (messageType == (int)Events.EditText) editText(payload);
        }
        public void onMessageReceived(int messageType, Element payload) {
            // Selection messages whose payload is the Text being edited are ignored, so
            // selectedElement keeps its earlier value.
            if (messageType == (int)Events.ElementSelected && payload != editedText) selectedElement = payload;
        }
    }
}
