/*
 * Shows one element of a spread as a selectable row in the hierarchy list, with a name label, a
 * type icon, a delete button and a lock toggle. Clicks, lock and unlock are passed to the owner
 * through callbacks, while deletion is posted as a DeleteElementRequest message. Setting
 * ElementData redraws the label, icon and lock state from the element.
 */
using System;
using Jalnolin.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui {
    [RequireComponent(typeof(Toggle))]
    public class SpreadHierarchyElementPrefab : MonoBehaviour {
        private const int MAXIMUM_TEXT_CHARACTERS = 10;

        public Action<SpreadHierarchyElementPrefab> OnClick;
        public Action<SpreadHierarchyElementPrefab> OnLockElementClicked;
        public Action<SpreadHierarchyElementPrefab> OnUnlockElementClicked;

        public bool IsSelected {
            set {
                // The listener is removed while the value is set, so selecting a row in code
                // raises no OnClick.
                toggle.onValueChanged.RemoveListener(elementClicked);
                toggle.isOn = value;
                toggle.onValueChanged.AddListener(elementClicked);
            }
        }

        public bool IsLocked {
            // The second button state means locked and the first means unlocked, the same mapping
            // that updateView uses.
            set { lockElementButton.CurrentState = value ? TwoStateButton.States.Second : TwoStateButton.States.First; }
        }

        public ToggleGroup ToggleGroup { set { toggle.group = value; } }

        private Framework.Elements.Element elementData;
        public Framework.Elements.Element ElementData {
            get { return elementData; }
            set {
                elementData = value;
                updateView();
            }
        }

        [SerializeField] UnityEngine.UI.Image image;
        [SerializeField] UnityEngine.UI.Text text;
        [SerializeField] Sprite imageSprite;
        [SerializeField] Sprite videoSprite;
        [SerializeField] Sprite textSprite;

        [SerializeField] Button deleteElementButton;
        [SerializeField] TwoStateButton lockElementButton;

        Toggle toggle;

        private void Awake() {
            deleteElementButton.onClick.AddListener(deleteElementClicked);
            lockElementButton.onClickedFirstState += lockElementClicked;
            lockElementButton.onClickedSecondState += unlockElementClicked;

            toggle = GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(elementClicked);
        }

        private void elementClicked(bool selected) {
            if (selected && OnClick != null) {
                OnClick(this);
            }
        }

        private void deleteElementClicked() {
            // Only requests deletion; this row doesn't change the element or remove itself.
            this.Post(Events.DeleteElementRequest, elementData);
        }

        private void lockElementClicked() {
            // The button shows the new state at once, before the owner handles the callback.
            lockElementButton.CurrentState = TwoStateButton.States.Second;

            if (OnLockElementClicked != null) {
                OnLockElementClicked(this);
            }
        }

        private void unlockElementClicked() {
            lockElementButton.CurrentState = TwoStateButton.States.First;

            if (OnUnlockElementClicked != null) {
                OnUnlockElementClicked(this);
            }
        }

        private void updateView() {
            string resourceAssetName = null;
            if (elementData is Framework.Elements.Image) {
                // GIF images take their names from a different library than still images; both are
                // looked up by the image's Id.
                if (!((Framework.Elements.Image)elementData).IsGif) {
                    resourceAssetName = ImageLibrary.Instance.GetAssetName(((Framework.Elements.Image)elementData).Id);
                }
                else {
                    resourceAssetName = GifLibrary.Instance.GetAssetName(((Framework.Elements.Image)elementData).Id);
                }
            }
            else if (elementData is Framework.Elements.Text) {
                image.sprite = textSprite;

                var displayedText = ((Framework.Elements.Text)elementData).DisplayedText;
                // Texts shorter than 10 characters are shown whole; longer ones show their first
                // 10 characters followed by "...". For example, a 12-character text keeps 10
                // characters, and a text of exactly 10 also gets "...".
                resourceAssetName = displayedText.Length < MAXIMUM_TEXT_CHARACTERS ? displayedText : string.Format("{0}...", displayedText.Substring(0, MAXIMUM_TEXT_CHARACTERS));
            }
            else if (elementData is Framework.Elements.Video) {
                image.sprite = videoSprite;

                resourceAssetName = VideoLibrary.Instance.GetAssetName(((Framework.Elements.Video)elementData).Id);
            }

            // The lock button is refreshed from the element, so a reused row shows the right
            // state.
            lockElementButton.CurrentState = elementData.IsLocked ? TwoStateButton.States.Second : TwoStateButton.States.First;

            text.text = resourceAssetName;
        }
    }
}
