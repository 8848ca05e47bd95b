/*
 * Attaches, replaces or removes the minigame on the selected element's data. ElementSelected
 * messages track the target. An insert request opens the minigame selector, and
 * EditElementMinigame messages assign a minigame directly. Each change posts RefreshToolbar so the
 * toolbar reflects the element's new state.
 */
using UnityEngine;
using Prime31.MessageKitLite;
using Jalnolin.Framework.Minigames;
using Jalnolin.Authoring.Ui.Minigames;

namespace Jalnolin.Authoring.Ui {
    public class MinigameAdder : MonoBehaviour, IMessageReceiver, IMessageReceiver<Element>, IMessageReceiver<Minigame> {
        [SerializeField] private MinigameSelector minigameSelector;

        private Element selectedElement;

        private void Awake() {
            this.AddObserver<Element>(Events.ElementSelected);
            this.AddObserver<Minigame>(Events.EditElementMinigame);
            this.Observe(Events.InsertMinigameRequested);
        }

        private void OnDestroy() {
            this.RemoveObserver<Element>(Events.ElementSelected);
            this.RemoveObserver<Minigame>(Events.EditElementMinigame);
            this.StopObserving(Events.InsertMinigameRequested);
        }

        private void insertMinigame() {
            // With no element selected, an error dialog is shown and no selector opens.
            if (selectedElement == null) {
                this.ShowErrorDialog("error_no_element_selected_minigame".T());
            } else {
                // With no minigame attached, the selector opens fresh. With one attached, it opens
                // in edit mode on that minigame, and its third callback calls attachMinigame with
                // no argument, which removes it.
                if (selectedElement.Data.Minigame == null)
                    minigameSelector.Open(attachMinigame);
                else
                    minigameSelector.Edit(selectedElement.Data.Minigame, attachMinigame, () => attachMinigame());
            }
        }

        private void attachMinigame(Minigame data = null) {
            // Null, which is the default argument, detaches the minigame. Any other value replaces
            // the one stored on the element data.
            selectedElement.Data.Minigame = data;
            this.PostMessage(Events.RefreshToolbar);
        }

        public void onMessageReceived(int messageType) {
            if (messageType == (int)Events.InsertMinigameRequested)
                insertMinigame();
        }
        public void onMessageReceived(int messageType, Element payload) {
            if (messageType == (int)Events.ElementSelected)
                selectedElement = payload;
        }
        public void onMessageReceived(int messageType, Minigame payload) {
            if (messageType == (int)Events.EditElementMinigame)
                attachMinigame(payload);
        }
    }
}
