/*
 * Shows and edits the properties of one selected authoring element: lock state, animation, sound,
 * minigame, link and draw order. UpdateValues loads the element into the controls. The controls
 * hand edits to editor panels or post them as messages, while removing a link or minigame clears
 * the field on the element data directly. The toolbar also listens for messages: a refresh
 * re-reads the held element, an order change re-checks the order buttons, an episode load records
 * its id, and any element deletion hides the toolbar.
 */
namespace Jalnolin.Authoring.Ui
{
    using Common;
    using Framework;
    using Minigames;
    using Prime31.MessageKitLite;
    using UnityEngine;
    using UnityEngine.UI;
    using Stories.Framework.Api;
    using Jalnolin.Framework.Elements;
    using Jalnolin.Framework.Minigames;

    public class PageToolbar : MonoBehaviour, IMessageReceiver, IMessageReceiver<Episode>, IMessageReceiver<Jalnolin.Framework.Page, Jalnolin.Framework.Elements.Element>
    {
        [SerializeField]
        private Toggle animationDisplay;

        [SerializeField]
        private Toggle soundDisplay;

        [SerializeField]
        private Toggle minigameDisplay;

        [SerializeField]
        private Button linkDisplay;

        [SerializeField]
        private Image linkIndicationImage;

        [SerializeField]
        private Button bringToFrontButton;

        [SerializeField]
        private Button sendToBackButton;

        [SerializeField]
        private TwoStateButton lockElementButton;

        [SerializeField]
        private SoundSelector soundSelector;

        [SerializeField]
        private AnimationPanel animationPanel;

        [SerializeField]
        private Jalnolin.Authoring.Ui.Minigames.MinigameSelector minigameSelector;

        [SerializeField]
        private LinkEditor linkEditor;

        private int episodeId;

        /// <summary>
        /// The element the controls currently describe. Every edit handler dereferences it, so none
        /// may run before UpdateValues has set it.
        /// </summary>
        private Element selectedElement;


        private void Awake()
        {
            // These are set before addListeners runs, so the starting values open no editor.
            this.animationDisplay.isOn = false;
            this.soundDisplay.isOn = false;
            this.minigameDisplay.isOn = true;
            this.linkIndicationImage.enabled = false;
            this.bringToFrontButton.onClick.AddListener(this.bringToFrontClicked);
            this.sendToBackButton.onClick.AddListener(this.sendToBackClicked);
            // The two-state button reports which state was clicked. Each handler flips the button
            // and posts the matching message.
            this.lockElementButton.onClickedFirstState += this.lockElementClicked;
            this.lockElementButton.onClickedSecondState += this.unlockElementClicked;
            this.addListeners();
            this.Observe(new Events[]{
                Events.RefreshToolbar,
                Events.ElementOrderChanged
            });
            this.AddObserver<Episode>(new Events[]{
                Events.EpisodeLoaded
            });
            this.AddObserver<Jalnolin.Framework.Page, Jalnolin.Framework.Elements.Element>(new Events[]{
                Events.ElementDeleted
            });
        }

        private void lockElementClicked()
        {
            // Second is the state UpdateValues uses for a locked element, so the button matches
            // IsLocked before the message goes out.
            this.lockElementButton.CurrentState = TwoStateButton.States.Second;
            this.Post(Events.LockElement, this.selectedElement.Data);
        }

        private void unlockElementClicked()
        {
            this.lockElementButton.CurrentState = TwoStateButton.States.First;
            this.Post(Events.UnlockElement, this.selectedElement.Data);
        }

        private void addListeners()
        {
            this.soundDisplay.onValueChanged.AddListener(this.editSoundClicked);
            this.animationDisplay.onValueChanged.AddListener(this.editAnimationClicked);
            this.minigameDisplay.onValueChanged.AddListener(this.editMinigameClicked);
            this.linkDisplay.onClick.AddListener(this.editLinkClicked);
        }

        /// <summary>
        /// RemoveAllListeners drops every runtime listener on these four controls, including the
        /// ones addListeners added, so the two methods must be changed together.
        /// </summary>
        private void removeListeners()
        {
            this.soundDisplay.onValueChanged.RemoveAllListeners();
            this.animationDisplay.onValueChanged.RemoveAllListeners();
            this.minigameDisplay.onValueChanged.RemoveAllListeners();
            this.linkDisplay.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Mirrors the registrations in Awake event for event. An event added to one list has to be
        /// added to the other.
        /// </summary>
        private void OnDestroy()
        {
            this.StopObserving(new Events[]{
                Events.RefreshToolbar,
                Events.ElementOrderChanged
            });
            this.RemoveObserver<Episode>(new Events[]{
                Events.EpisodeLoaded
            });
            this.RemoveObserver<Jalnolin.Framework.Page, Jalnolin.Framework.Elements.Element>(new Events[]{
                Events.ElementDeleted
            });
        }

        public void UpdateValues(Element element, bool isDummy = false)
        {
            // A null element hides the toolbar and leaves selectedElement as it was.
            if (element == null)
            {
                this.gameObject.SetActive(false);

            }
            else
            {
                this.gameObject.SetActive(true);
                this.selectedElement = element;
                // Listeners are detached while the controls are set, because assigning Toggle.isOn
                // fires onValueChanged when the value changes and would otherwise open an editor.
                this.removeListeners();
                this.lockElementButton.CurrentState = element.Data.IsLocked ? TwoStateButton.States.Second : TwoStateButton.States.First;
                this.animationDisplay.isOn = element.Data.Animation != null;
                this.soundDisplay.isOn = element.Data.SoundId.HasValue;
                this.linkIndicationImage.enabled = !string.IsNullOrEmpty(element.Data.Link);
                this.minigameDisplay.isOn = element.Data.Minigame != null;
                // A dummy keeps its values visible but gets no editing, lock or order controls.
                this.lockElementButton.interactable = !isDummy;
                this.animationDisplay.interactable = !isDummy;
                this.soundDisplay.interactable = !isDummy;
                this.linkDisplay.interactable = !isDummy;
                this.minigameDisplay.interactable = !isDummy;
                this.addListeners();
                this.updateIndexButtons(isDummy);
            }

        }

        /// <summary>
        /// The toggle's new value is ignored, so any change, on or off, opens the sound selector
        /// with the current id. One callback posts the chosen id and the other posts null, which
        /// the SoundId check in UpdateValues reads as no sound.
        /// </summary>
        private void editSoundClicked(bool newValue)
        {
            this.soundSelector.Open(this.selectedElement.Data.SoundId, () => this.changeSound(null), soundId => this.changeSound(soundId), null);
        }

        private void editAnimationClicked(bool newValue)
        {
            // Opens whichever way the toggle moved. The parameterless callback posts null to
            // remove the animation.
            this.animationPanel.Show(this.selectedElement, this.changeAnimation, () => this.changeAnimation(null));
        }

        private void editMinigameClicked(bool newValue)
        {
            // With no minigame yet, a message asks for one to be inserted instead of opening the
            // selector. With one present, the selector edits it, posting changes as a message and
            // removing by clearing the field on the data.
            if (this.selectedElement.Data.Minigame == null)
                this.Post(Events.InsertMinigameRequested);
            else
                this.minigameSelector.Edit(this.selectedElement.Data.Minigame, this.changeMinigame, this.removeMinigame);
        }

        private void editLinkClicked()
        {
            // Saving posts the link and shows the indicator at once. Removing clears the data and
            // hides the indicator without posting.
            this.linkEditor.Edit(this.selectedElement.Data.Link, 
                link =>
                {
                    this.Post(Events.EditElementLink, link);
                    this.linkIndicationImage.enabled = true;                   
                }, 
                this.removeLink,
                null);
        }

        private void removeLink()
        {
            this.linkIndicationImage.enabled = false;
            this.selectedElement.Data.Link = null;
        }

        private void removeMinigame()
        {
            this.selectedElement.Data.Minigame = null;
        }

        private void changeMinigame(Jalnolin.Framework.Minigames.Minigame data)
        {
            this.Post(Events.EditElementMinigame, data);
        }

        private void changeAnimation(Jalnolin.Framework.Animation data)
        {
            this.Post(Events.EditElementAnimation, data);
        }

        private void changeSound(int? newSound)
        {
            this.Post(Events.EditElementSound, newSound);
        }

        private void bringToFrontClicked()
        {
            this.PostMessage(Events.BringElementToFront);
        }

        private void sendToBackClicked()
        {
            this.PostMessage(Events.BringElementToBack);
        }

        /// <summary>
        /// Front is enabled only when the element is not the last sibling, and back only when it is
        /// not the first. Example: with three siblings, index 2 allows only send to back, index 0
        /// only bring to front, and index 1 both.
        /// </summary>
        private void updateIndexButtons(bool isDummy = false)
        {
            this.bringToFrontButton.interactable = !isDummy && this.selectedElement.transform.GetSiblingIndex() < this.selectedElement.transform.parent.childCount - 1;
            this.sendToBackButton.interactable = !isDummy && this.selectedElement.transform.GetSiblingIndex() > 0;
        }

        #region eventHandling

        public void onMessageReceived(int messageType)
        {
            switch ((Events)messageType)
            {
                case Events.RefreshToolbar:

                    // Re-reads the held element, so changes made elsewhere to its data, such as
                    // the hierarchy panel's lock-all, show up here. A null held element hides the
                    // toolbar.
                    this.UpdateValues(this.selectedElement);
                    break;

                case Events.ElementOrderChanged:

                    // Only the sibling order changed, so only the order buttons are re-checked.
                    this.updateIndexButtons();
                    break;
            }
        }

        public void onMessageReceived(int messageType, Episode payload)
        {
            switch ((Events)messageType)
            {
                case Events.EpisodeLoaded:

                    this.episodeId = payload.Id;
                    Debug.Log(payload.Id);
                    break;
            }
        }

        public void onMessageReceived(int messageType, Jalnolin.Framework.Page payload1, Jalnolin.Framework.Elements.Element payload2)
        {
            switch ((Events)messageType)
            {
                case Events.ElementDeleted:

                    // Hides on any deletion, whichever element was removed. The next UpdateValues
                    // call with an element shows the toolbar again.
                    this.gameObject.SetActive(false);
                    break;
            }
        }

        #endregion
    }
}
