/*
 * Sets or clears the sound ID on the selected element's data. ElementSelected messages track the
 * target. An insert request opens the sound selector, and EditElementSound messages set the ID
 * directly. Each change posts RefreshToolbar.
 */
using UnityEngine;
using Prime31.MessageKitLite;

namespace Jalnolin.Authoring.Ui {
    public class SoundAdder : MonoBehaviour, IMessageReceiver, IMessageReceiver<Element>, IMessageReceiver<int?> {
        [SerializeField] private SoundSelector soundSelector;

        private Element selectedElement;

        private void Awake() {
            this.AddObserver<Element>(Events.ElementSelected);
            this.AddObserver<int?>(Events.EditElementSound);
            this.Observe(Events.InsertSoundRequested);
        }

        private void OnDestroy() {
            this.RemoveObserver<Element>(Events.ElementSelected);
            this.RemoveObserver<int?>(Events.EditElementSound);
            this.StopObserving(Events.InsertSoundRequested);
        }

        private void insertSound() {
            // Nothing selected means only an error dialog is shown.
            if (selectedElement == null) {
                this.ShowErrorDialog("error_no_element_selected_sound".T());
            } else {
                // The selector is always opened fresh, whether or not the element already has a
                // sound.
                soundSelector.Open(soundId => addSound(soundId));
            }
        }

        private void addSound(int? selectedSound) {
            // A null ID removes the sound from the element.
            selectedElement.Data.SoundId = selectedSound;
            this.PostMessage(Events.RefreshToolbar);
        }

        public void onMessageReceived(int messageType, Element payload) {
            if (messageType == (int)Events.ElementSelected)
                selectedElement = payload;
        }
        public void onMessageReceived(int messageType) {
            if (messageType == (int)Events.InsertSoundRequested)
                insertSound();
        }
        public void onMessageReceived(int messageType, int? payload) {
            if (messageType == (int)Events.EditElementSound)
                addSound(payload);
        }
    }
}
