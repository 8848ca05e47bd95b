/*
 * Shows one spread as a selectable strip thumbnail: its page number label, which pages exist, and
 * icons for the kinds of content on each page. PageManager creates it, sets its data through
 * property setters, and hears clicks through OnClick with the stored position. The view is not
 * drawn until Start has run, so the setters can be called in any order beforehand. Element
 * messages keep the content icons current while the spread is edited.
 */
using System;
using System.Collections.Generic;
using Prime31.MessageKitLite;
using Jalnolin.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui {
    [RequireComponent(typeof(Toggle), typeof(PageManagerThumbnailDragHandler))]
    public class PageManagerThumbnail : MonoBehaviour, IMessageReceiver, IMessageReceiver<Element, Vector3>, IMessageReceiver<Framework.Page, Framework.Elements.Element> {
        /// <summary>
        /// Receives this thumbnail's position when its toggle turns on, whether by a click or in
        /// code.
        /// </summary>
        public Action<int> OnClick { get; set; }
        public bool IsSelected {
            get { return toggle.isOn; }
            set { toggle.isOn = value; }
        }

        public ToggleGroup ToggleGroup { set { toggle.group = value; } }

        Framework.Spread spreadData;
        public Framework.Spread SpreadData {
            get { return spreadData; }
            set {
                spreadData = value;
                updateView();
            }
        }

        int position;
        /// <summary>
        /// Write-only; kept for the click callback and the page labels, and reassigned by
        /// PageManager after removals and rebuilds.
        /// </summary>
        public int Position {
            set {
                position = value;
                updateView();
            }
        }

        Book.Types bookType;
        public Book.Types BookType { set { bookType = value; } }

        /// <summary>
        /// One display per spread type; only the one matching the spread is shown.
        /// </summary>
        [SerializeField] TypedSpreadDisplay[] displays;
        /// <summary>
        /// One pair of page holders per book type, chosen by the BookType set before the view is
        /// drawn.
        /// </summary>
        [SerializeField] TypedPageHolder[] pageTypesHolders;

        [Serializable]
        internal struct SpreadDisplayProperties {
            public GameObject Container;
            public UnityEngine.UI.Text PageNumberDisplay;
        }

        [Serializable]
        internal struct ContentDisplays {
            public GameObject ImagesDisplay;
            public GameObject TextsDisplay;
            public GameObject SoundsDisplay;
            public GameObject MinigamesDisplay;
            public GameObject AnimationsDisplay;
            public GameObject VideosDisplay;
        }

        [Serializable]
        internal struct TypedSpreadDisplay {
            public Framework.Spread.Types Type;
            public SpreadDisplayProperties Containers;
        }

        [Serializable]
        internal struct TypedPageHolder {
            public Book.Types Type;
            public GameObject Left;
            public GameObject Right;
        }

        [SerializeField] ContentDisplays leftPageContentsDisplays;
        [SerializeField] ContentDisplays rightPageContentsDisplays;

        Toggle toggle;
        /// <summary>
        /// Stays false until Start, so setters called right after spawning don't draw the view
        /// before every field is set.
        /// </summary>
        bool canUpdateView;

        public void Awake() {
            toggle = GetComponent<Toggle>();
            this.AddObserver<Framework.Page, Framework.Elements.Element>(Events.ElementCreated, Events.ElementDeleted);
            this.AddObserver<Element, Vector3>(Events.ElementMoved);
            this.Observe(Events.RefreshPageThumbnails);
        }

        public void OnDestroy() {
            this.RemoveObserver<Framework.Page, Framework.Elements.Element>(Events.ElementCreated, Events.ElementDeleted);
            this.RemoveObserver<Element, Vector3>(Events.ElementMoved);
            this.StopObserving(Events.RefreshPageThumbnails);
        }

        public void Start() {
            // The listener is added only here, so the IsSelected value set before Start raises no
            // click.
            toggle.onValueChanged.AddListener(isOn => {
                if (isOn && OnClick != null) {
                    OnClick(position);
                }
            });

            canUpdateView = true;
            updateView();
        }

        private void updateView() {
            if (!canUpdateView) {
                return;
            }

            if (spreadData.Type != Framework.Spread.Types.Normal) {
                // Only normal spreads can be dragged; covers and other types have dragging turned
                // off, which keeps them in place.
                GetComponent<PageManagerThumbnailDragHandler>().enabled = false;
            }

            showCorrectPages();

            // hide all
            Array.ForEach(displays, x => x.Containers.Container.SetActive(false));
            // Every display is hidden first, so a change of spread type leaves no earlier display
            // visible.
            enableViews(Array.Find(displays, x => x.Type == spreadData.Type));
        }

        private void enableViews(TypedSpreadDisplay display) {
            display.Containers.Container.SetActive(true);
            updateElements();

            if (display.Type == Framework.Spread.Types.Normal) {
                // A normal spread at position p shows pages 2p and 2p+1. For example, position 2
                // gives "4 - 5". The GameObject is renamed to match.
                name = string.Format("{0} - {1}", (position * 2).ToString(), (position * 2 + 1).ToString());
                display.Containers.PageNumberDisplay.text = name;
            }
            else {
                // The front cover always shows "1"; any other type shows 2p. For example, a back
                // cover at position 5 shows "10".
                display.Containers.PageNumberDisplay.text = display.Type == Framework.Spread.Types.FrontCover ? "1" : (position * 2).ToString();
            }
        }

        /// <summary>
        /// Each flag is an OR over all elements: image, text and video depend on the element's
        /// class, while animation, sound and minigame depend on attached parts being non-null. A
        /// null list turns every indicator off.
        /// </summary>
        private void showContainedElements(List<Framework.Elements.Element> elements, ContentDisplays contentDisplay) {
            bool containsAnimation = false;
            bool containsImage = false;
            bool containsSound = false;
            bool containsMinigame = false;
            bool containsText = false;
            bool containsVideo = false;

            if (elements != null) {
                elements.ForEach(x => {
                    containsImage |= x is Framework.Elements.Image;
                    containsText |= x is Framework.Elements.Text;
                    containsVideo |= x is Framework.Elements.Video;
                    containsAnimation |= x.Animation != null;
                    containsSound |= x.Sound != null;
                    containsMinigame |= x.Minigame != null;
                });
            }

            contentDisplay.AnimationsDisplay.SetActive(containsAnimation);
            contentDisplay.ImagesDisplay.SetActive(containsImage);
            contentDisplay.SoundsDisplay.SetActive(containsSound);
            contentDisplay.MinigamesDisplay.SetActive(containsMinigame);
            contentDisplay.TextsDisplay.SetActive(containsText);
            contentDisplay.VideosDisplay.SetActive(containsVideo);
        }

        private void showCorrectPages() {
            TypedPageHolder holder = Array.Find(pageTypesHolders, x => x.Type == bookType);
            // A page side is shown only if the spread has a page of that type.
            holder.Left.SetActive(spreadData.Pages.Exists(page => page.Type == Framework.Page.Types.Left));
            holder.Right.SetActive(spreadData.Pages.Exists(page => page.Type == Framework.Page.Types.Right));
        }

        private void updateElements() {
            showContainedElements(spreadData.LeftPageElements, leftPageContentsDisplays);
            showContainedElements(spreadData.RightPageElements, rightPageContentsDisplays);
        }

        public void onMessageReceived(int messageType, Framework.Page payload1, Framework.Elements.Element payload2) {
            // Creations and deletions on other spreads' pages are ignored.
            if (spreadData.LeftPage != payload1 && spreadData.RightPage != payload1) {
                return;
            }

            switch ((Events)messageType) {
                case Events.ElementCreated:
                case Events.ElementDeleted:
                    updateElements();
                    break;
            }
        }

        public void onMessageReceived(int messageType) {
            switch ((Events)messageType) {
                case Events.RefreshPageThumbnails:
                    // A refresh request updates every thumbnail, whatever its spread.
                    updateElements();
                    break;
            }
        }

        public void onMessageReceived(int messageType, Element payload1, Vector3 payload2) {
            switch ((Events)messageType) {
                case Events.ElementMoved:
                    // Moves aren't filtered by page, so every thumbnail recounts its contents.
                    updateElements();
                    break;
            }
        }
    }
}
