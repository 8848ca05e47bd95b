/*
 * Popup editor for one element's animation. Show works on a copy of the element's animation,
 * builds one thumbnail view per keyframe and hands the keyframe list to the
 * AnimationDummyElementController, which shows dummies and reports dummy selection and keyframe
 * edits back. The selected keyframe is held as an index (-1 for none) and kept in step across the
 * thumbnails, the keyframe panel and the dummies, partly through DummyElementSelected messages.
 * Edits change the copy and are reported through onAnimationChanged. Only the close button writes
 * the copy back to the element, and Hide detaches the handlers and clears the dummies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalnolin.Common;
using Jalnolin.Framework;
using Prime31.MessageKitLite;
using Animation = Jalnolin.Framework.Animation;
using Keyframe = Jalnolin.Framework.Keyframe;

namespace Jalnolin.Authoring.Ui
{
    [RequireComponent(typeof(AnimationDummyElementController))]
    public class AnimationPanel : MonoBehaviour, IPopupDialog, ICenteredDialog, IMessageReceiver<int>, IMessageReceiver<Element>, IMessageReceiver<Element, Vector3>
    {
        /// <summary>
        /// Width factor used while no keyframe is selected; with an initial width of 800 the panel
        /// shrinks to 400.
        /// </summary>
        private const float SINGLE_PANEL_SIZE_MODIFIER = .5f;

        [SerializeField] private Button closeButton;
        [SerializeField] private Button deleteButton;
        [SerializeField] private Toggle autoplayToggle;
        [SerializeField] private Toggle resetOnEndToggle;
        [SerializeField] private Button addKeyframeButton;
        [SerializeField] private AnimationKeyframePanel keyframePanel;
        [SerializeField] private GameObject keyframeViewPrefab;
        [SerializeField] private Transform container;
        [SerializeField] private SoundSelector soundSelector;
        [SerializeField] private RectTransform popupContainer;

        private Animation animationData;
        private Action<Animation> onAnimationChanged;
        private Action onDeleteClicked;
        /// <summary>
        /// Content hash of the keyframes the thumbnails were last built from, so Show can skip the
        /// rebuild when they are unchanged.
        /// </summary>
        private int displayedHash = -1;
        private Element animatedElement;
        private List<AnimationKeyframeView> keyframes = new List<AnimationKeyframeView>();
        /// <summary>
        /// Index into both keyframes and animationData.Keyframes, which are kept in the same order;
        /// -1 means nothing is selected.
        /// </summary>
        private int selectedKeyframeIndex = -1;
        private AnimationKeyframeView selectedKeyframe { get { return selectedKeyframeIndex == -1 ? null : keyframes[selectedKeyframeIndex]; } }
        private AnimationDummyElementController elementController;
        /// <summary>
        /// Full width of popupContainer, read in Awake before resize has changed it.
        /// </summary>
        private float initialPanelSize;

        #region IPopupDialog implementation
        public RectTransform DialogRectTransform
        {
            get { return (RectTransform)transform; }
        }

        private bool isOpen;
        public bool IsOpen
        {
            get
            {
                return isOpen;
            }

            // Also activates or deactivates the whole panel object, so closing hides it.
            private set
            {
                isOpen = value;
                gameObject.SetActive(value);
            }
        }
        #endregion

        #region setup / cleanup
        /// <summary>
        /// Toggle listeners are attached through addListeners so that Show can detach and reattach
        /// them as a pair. The prefab is deactivated so the template itself stays hidden and is
        /// only used as the source for Spawn.
        /// </summary>
        private void Awake()
        {
            elementController = GetComponent<AnimationDummyElementController>();

            this.AddObserver<int>(Events.DummyElementSelected);
            this.AddObserver<Element>(Events.ElementSelected);
            this.AddObserver<Element, Vector3>(Events.ElementMoved, Events.ElementDragged);
            initialPanelSize = popupContainer.sizeDelta.x;

            closeButton.onClick.AddListener(closeClicked);
            deleteButton.onClick.AddListener(deleteAnimationPrompt);
            addListeners();
            addKeyframeButton.onClick.AddListener(addKeyframeClicked);
            keyframePanel.SoundSelector = soundSelector;
            keyframePanel.OnPreviewClicked += elementController.PreviewKeyframe;
            keyframePanel.OnStopClicked += elementController.StopPreview;
            keyframeViewPrefab.SetActive(false);
        }

        private void OnDestroy()
        {
            this.RemoveObserver<int>(Events.DummyElementSelected);
            this.RemoveObserver<Element>(Events.ElementSelected);
            this.RemoveObserver<Element, Vector3>(Events.ElementMoved, Events.ElementDragged);
        }
        #endregion

        #region exposed mechanism
        /// <summary>
        /// The selection is cleared before resize, so the panel opens at the narrow width unless a
        /// keyframe is added below. The element's OnResize is subscribed here and unsubscribed in
        /// Hide.
        /// </summary>
        public void Show(Element element, Action<Jalnolin.Framework.Animation> onAnimationChanged, Action onAnimationDeleted)
        {
            animatedElement = element;
            animatedElement.OnResize += onAnimatedElementResize;
            this.onAnimationChanged = onAnimationChanged;
            this.onDeleteClicked = onAnimationDeleted;
            selectedKeyframeIndex = -1;
            keyframes.ForEach(x => x.IsOn = false);
            resize();
            
            // True when the element already has an animation.
            bool hasAnimation = element.Data.Animation != null;
            // Changes go into the copy, so the element's own animation stays as it was until
            // closeClicked assigns the copy back.
            animationData = hasAnimation ? element.Data.Animation.Copy() : new Jalnolin.Framework.Animation();
            // Thumbnails and dummies are rebuilt whenever the copy's keyframes differ from the
            // ones the thumbnails were built from.
            if (displayedHash != animationData.Keyframes.GetContentHashCode())
            {
                displayedHash = recreateThumbs(animationData.Keyframes);
                elementController.Cleanup();
            }

            // The toggles take the copy's values while their listeners are detached, so setting
            // isOn does not call autoplayChanged or resetOnEndChange.
            removeListeners();
            autoplayToggle.isOn = animationData.IsAutoplay;
            resetOnEndToggle.isOn = animationData.IsResetOnEnd;
            addListeners();

            // A new animation starts with one keyframe at the element's own transform shifted by
            // 150, and that keyframe becomes selected.
            if (!hasAnimation)
            {
                // add the first keyframe right away
                addKeyframeClicked();
            }

            elementController.AnimatedElement = element;
            elementController.KeyframeData = animationData.Keyframes;
            elementController.OnDummyElementSelected += onDummyElementSelected;
            elementController.OnKeyframeDataChanged += onKeyframeDataChanged;
            this.Post(Events.DummyElementSelected, default(Element));
            IsOpen = true;
        }

        /// <summary>
        /// Only the copy's keyframe at that index is replaced; the thumbnails are not rebuilt, and
        /// the caller is told about the new state.
        /// </summary>
        private void onKeyframeDataChanged(int index, Keyframe data)
        {
            animationData.Keyframes[index] = data;

            if (onAnimationChanged != null)
            {
                onAnimationChanged(animationData);
            }
        }

        /// <summary>
        /// The index check is needed because onKeyframeClicked with the already selected index
        /// would deselect it instead.
        /// </summary>
        private void onDummyElementSelected(int keyframeIndex)
        {
            if (selectedKeyframeIndex != keyframeIndex)
            {
                onKeyframeClicked(keyframes[keyframeIndex]);
            }
        }
        #endregion

        #region sidepanel
        private void removeListeners()
        {
            autoplayToggle.onValueChanged.RemoveAllListeners();
            resetOnEndToggle.onValueChanged.RemoveAllListeners();
        }

        private void addListeners()
        {
            autoplayToggle.onValueChanged.AddListener(autoplayChanged);
            resetOnEndToggle.onValueChanged.AddListener(resetOnEndChange);
        }

        private void autoplayChanged(bool value)
        {
            animationData.IsAutoplay = value;
        }

        private void resetOnEndChange(bool value)
        {
            animationData.IsResetOnEnd = value;
        }

        private void deleteAnimationPrompt()
        {
            this.ShowYesNoDialog("delete_animation_prompt".T(), deleteAnimation);
        }

        /// <summary>
        /// Shows the keyframe panel only while something is selected. With an initial width of 800
        /// the panel is 800 wide with a selection and 400 without.
        /// </summary>
        private void resize()
        {
            keyframePanel.SetActive(selectedKeyframe != null);
            popupContainer.sizeDelta = new Vector2(selectedKeyframe != null ? initialPanelSize : initialPanelSize * SINGLE_PANEL_SIZE_MODIFIER, popupContainer.sizeDelta.y);
        }
        #endregion

        #region core
        private void deleteAnimation()
        {
            if (onDeleteClicked != null)
            {
                onDeleteClicked();
            }

            Hide();
        }

        /// <summary>
        /// Inserts right after the selected keyframe, or at 0 when nothing is selected. With 3
        /// keyframes and keyframe 1 selected, the new one goes to index 2 and copies keyframe 1's
        /// transform. Because the new index never equals the old selection, onKeyframeClicked
        /// selects it rather than toggling it off.
        /// </summary>
        private void addKeyframeClicked()
        {
            Vector2 newPosition;
            float newRotation;
            Vector2 newSize;
            deriveNewTransform(out newPosition, out newRotation, out newSize);
            int index = selectedKeyframeIndex + 1;
            animationData.Keyframes.Insert(index, new Keyframe
            {
                Duration = Config.DefaultAnimationKeyFrameDuration,
                Delay = 0f,
                Position = newPosition,
                Rotation = newRotation,
                Size = newSize
            });
            displayedHash = recreateThumbs(animationData.Keyframes);
            onKeyframeClicked(index);

            if (onAnimationChanged != null)
            {
                onAnimationChanged(animationData);
            }
        }

        /// <summary>
        /// Takes the transform of the selected keyframe, or of the last keyframe when none is
        /// selected, or of the element when there are no keyframes. A source position of (100, 200)
        /// gives (250, 350).
        /// </summary>
        private void deriveNewTransform(out Vector2 position, out float rotation, out Vector2 size)
        {
            Keyframe lastKeyframe = null;
            if (animationData.Keyframes.Count > 0)
            {
                lastKeyframe = animationData.Keyframes[selectedKeyframeIndex == -1 ? animationData.Keyframes.Count - 1 : selectedKeyframeIndex];
            }

            if (lastKeyframe != null)
            {
                position = lastKeyframe.Position;
                rotation = lastKeyframe.Rotation;
                size = lastKeyframe.Size;
            }
            else
            {
                position = animatedElement.Position;
                rotation = animatedElement.Rotation;
                size = animatedElement.Size;
            }

            position = position + Vector2.one * 150;
        }

        /// <summary>
        /// Destroys every view and spawns one per keyframe, in list order. The prefab is activated
        /// only while it is cloned, so the clones come out active and the template goes back to
        /// hidden. The returned hash belongs in displayedHash.
        /// </summary>
        private int recreateThumbs(List<Keyframe> keyframeData)
        {
            keyframes.ForEach(x => Destroy(x.gameObject));
            keyframes.Clear();
            foreach (Keyframe data in keyframeData)
            {
                keyframeViewPrefab.SetActive(true);
                AnimationKeyframeView keyframe = keyframeViewPrefab.Spawn<AnimationKeyframeView>(container, false);
                keyframe.Data = data;
                int index = keyframeData.IndexOf(data);
                keyframe.Index = index;
                keyframe.IsOn = selectedKeyframeIndex == index;
                // The view is mapped back to its current list position on each click, so indices
                // stay correct after a rebuild or a delete.
                keyframe.OnClicked += (AnimationKeyframeView entry) => onKeyframeClicked(entry);
                keyframe.OnDeleteClicked += onKeyframeDeleteClicked;
                keyframes.Add(keyframe);
                keyframeViewPrefab.SetActive(false);
            }

            return keyframeData.GetContentHashCode();
        }

        /// <summary>
        /// The element's old position is passed on so the controller can refresh the dummies after
        /// the element changes size.
        /// </summary>
        private void onAnimatedElementResize(Vector2 previousSize, Vector2 previousPosition)
        {
            elementController.Cleanup(true, previousPosition);
        }

        /// <summary>
        /// A click on the selected keyframe deselects it, unless fromEvent is true. fromEvent marks
        /// a selection that came from a DummyElementSelected message, so the dummy is not selected
        /// again and the same index does not toggle off. For example, with keyframe 2 selected, a
        /// click on 2 sets -1 and narrows the panel.
        /// </summary>
        private void onKeyframeClicked(int keyframeIndex, bool fromEvent = false)
        {
            keyframes.ForEach(x => x.IsOn = false);

            if (selectedKeyframeIndex == keyframeIndex && !fromEvent)
            {
                selectedKeyframeIndex = -1;
                resize();
                this.Post(Events.DummyElementSelected, default(Element));
                return;
            }

            selectedKeyframeIndex = keyframeIndex;
            keyframePanel.Index = keyframeIndex;
            keyframePanel.Data = keyframes[keyframeIndex].Data;

            if (!fromEvent)
            {
                elementController.SelectDummy(keyframeIndex);
            }

            // highlight the selected keyframe view
            keyframes[keyframeIndex].IsOn = true;
            resize();
        }

        private void onKeyframeClicked(AnimationKeyframeView keyframe, bool fromEvent = false)
        {
            onKeyframeClicked(keyframes.IndexOf(keyframe), fromEvent);
        }

        /// <summary>
        /// The view and its keyframe share one index, so both are removed at that index. With
        /// keyframe 3 selected and 1 deleted, the keyframe that was 3 is reselected as 2. With
        /// keyframe 1 selected and 1 deleted, the call passes the still-stored index 1, and the
        /// toggle in onKeyframeClicked clears the selection.
        /// </summary>
        private void onKeyframeDeleteClicked(AnimationKeyframeView entry)
        {
            int index = keyframes.IndexOf(entry);
            Destroy(keyframes[index].gameObject);
            keyframes.Remove(entry);
            animationData.Keyframes.RemoveAt(index);
            rearrangeFrames();
            // A deleted selection leaves none selected; a later one moves up with its keyframe.
            if (selectedKeyframeIndex >= index)
            {
                onKeyframeClicked(selectedKeyframeIndex == index ? index : selectedKeyframeIndex - 1);
            }

            if (onAnimationChanged != null)
            {
                onAnimationChanged(animationData);
            }

            elementController.Cleanup();
        }

        /// <summary>
        /// Renumbers each view to its list position; after deleting 1 from views 0 to 3, the rest
        /// read 0, 1, 2.
        /// </summary>
        private void rearrangeFrames()
        {
            keyframes.ForEach(x => x.Index = keyframes.IndexOf(x));
        }

        /// <summary>
        /// The only path that stores the edited copy on the element; Hide alone, deleteAnimation
        /// and a switch to another element leave the element's animation untouched.
        /// </summary>
        private void closeClicked()
        {
            if (animatedElement != null)
            {
                animatedElement.Data.Animation = animationData;
            }

            Hide();
        }

        /// <summary>
        /// The callbacks are cleared so the caller gets no more change reports after closing. The
        /// element-related steps run only once Show has set an element.
        /// </summary>
        public void Hide()
        {
            if (animatedElement != null)
            {
                animatedElement.OnResize -= onAnimatedElementResize;
                this.Post(Events.DummyElementSelected, default(Element));
                this.PostMessage(Events.RefreshPageThumbnails);
            }

            onAnimationChanged = null;
            onDeleteClicked = null;
            elementController.Cleanup();
            IsOpen = false;
        }
        #endregion

        #region IMessageReceiver implementation
        /// <summary>
        /// The payload is a keyframe index picked on a dummy, so it is applied with fromEvent set.
        /// </summary>
        public void onMessageReceived(int messageType, int payload1)
        {
            if (messageType == (int)Events.DummyElementSelected)
            {
                onKeyframeClicked(payload1, true);
            }
        }

        public void onMessageReceived(int messageType, Element payload)
        {
            // Selecting another element while open closes the panel without saving the copy.
            if (messageType == (int)Events.ElementSelected && payload != animatedElement && isOpen)
            {
                Hide();
            }
        }

        public void onMessageReceived(int messageType, Element payload1, Vector3 payload2)
        {
            // Only moves of the animated element refresh its dummies; other elements are ignored.
            if (animatedElement == payload1)
            {
                switch ((Events)messageType)
                {
                    case Events.ElementMoved:
                    case Events.ElementDragged:
                        elementController.Cleanup(true);
                        break;
                }
            }
        }
        #endregion
    }
}
