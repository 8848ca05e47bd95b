/*
 * Lists the elements of the open spread's left and right pages as selectable rows, each with its
 * own lock control, plus one button that locks or unlocks every listed element. Rows are built in
 * Update, not in Open. Each page keeps the content hash of the list its rows came from, and
 * clearing the rows sets that hash to -1, so the next frame respawns them from the spread data.
 * Selection and lock state follow editor messages, and selecting a spread or a close-all request
 * hides the panel.
 */
namespace Jalnolin.Authoring.Ui
{
    using System.Collections.Generic;
    using System.Linq;
    using Common;
    using Framework;
    using Framework.Elements;
    using Prime31.MessageKitLite;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(ToggleGroup))]
    public class SpreadHierarchyPanel : MonoBehaviour, IPopupDialog, ICenteredDialog, IMessageReceiver<Element>, IMessageReceiver<int>, IMessageReceiver<Jalnolin.Framework.Page,Jalnolin.Framework.Elements.Element>, IMessageReceiver<Jalnolin.Authoring.Ui.Element,UnityEngine.Vector3>, IMessageReceiver<Jalnolin.Framework.Elements.Element>
    {
        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private TwoStateButton lockButton;

        [SerializeField]
        private GameObject leftPageContainer;

        [SerializeField]
        private Transform leftPageElementsContainer;

        [SerializeField]
        private GameObject rightPageContainer;

        [SerializeField]
        private Transform rightPageElementsContainer;

        [SerializeField]
        private GameObject elementPrefab;

        [SerializeField]
        private RectTransform popupContainer;

        public RectTransform DialogRectTransform => (RectTransform)this.transform;

        private bool isOpen;

        /// <summary>
        /// Popup width read in Awake, used as the full width for a Normal spread.
        /// </summary>
        private float originalSize;

        private ToggleGroup toggleGroup;

        /// <summary>
        /// Halves the width for non-Normal spreads. With an original width of 800, resize gives
        /// 400.
        /// </summary>
        private const float SINGLE_PAGE_SIZE_MODIFIER = 0.5f;

        /// <summary>
        /// -1 marks the rows as missing, so Update rebuilds them while the page exists.
        /// </summary>
        private int leftPageElementHash = -1;

        private int rightPageElementHash = -1;

        private List<SpreadHierarchyElementPrefab> leftPageElements = new List<SpreadHierarchyElementPrefab>();

        private List<SpreadHierarchyElementPrefab> rightPageElements = new List<SpreadHierarchyElementPrefab>();

        /// <summary>
        /// Kept across rebuilds, so respawned rows can restore their highlight by reference
        /// comparison.
        /// </summary>
        private Jalnolin.Framework.Elements.Element selectedElementData;

        private Framework.Spread spreadData;

        public bool IsOpen
        {
            get
            {
                return this.isOpen;
            }
            private set
            {
                this.isOpen = value;
                // The active state follows IsOpen, so Update runs only while the panel is shown.
                this.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// Builds a new list on each access, so a ForEach over it is unaffected by later changes to
        /// the page lists. Union drops a row that appears in both.
        /// </summary>
        private List<SpreadHierarchyElementPrefab> allElements => this.leftPageElements.Union(this.rightPageElements).ToList();

        private void Awake()
        {
            this.toggleGroup = this.GetComponent<ToggleGroup>();
            // Read here so that resize always scales from this width rather than from a width it
            // has already halved.
            this.originalSize = this.popupContainer.sizeDelta.x;
            this.AddObserver<Element>(new Events[]
            {
Events.ElementSelected
            });
            this.AddObserver<int>(new Events[]
            {
Events.SpreadSelected,
Events.CloseAllDialogRequested
            });
            this.AddObserver<Jalnolin.Framework.Page, Jalnolin.Framework.Elements.Element>(new Events[]
            {
Events.ElementCreated,
Events.ElementDeleted
            });
            this.AddObserver<Element, Vector3>(new Events[]
            {
Events.ElementMoved
            });
            this.AddObserver<Jalnolin.Framework.Elements.Element>(new Events[]
            {
Events.LockElement,
Events.UnlockElement
            });
            this.closeButton.onClick.AddListener(this.closeClicked);
            this.lockButton.onClickedFirstState += this.lockElements;
            this.lockButton.onClickedSecondState += this.unlockElements;
            // The template is kept inactive. spawnElements switches it on only around each Spawn
            // call.
            this.elementPrefab.SetActive(false);
        }

        private void OnDestroy()
        {
            this.RemoveObserver<Element>(new Events[]
            {
Events.ElementSelected
            });
            this.RemoveObserver<int>(new Events[]
            {
Events.SpreadSelected,
Events.CloseAllDialogRequested
            });
            this.RemoveObserver<Jalnolin.Framework.Page, Jalnolin.Framework.Elements.Element>(new Events[]
            {
Events.ElementCreated,
Events.ElementDeleted
            });
            this.RemoveObserver<Element, Vector3>(new Events[]
            {
Events.ElementMoved
            });
            this.RemoveObserver<Jalnolin.Framework.Elements.Element>(new Events[]
            {
Events.LockElement,
Events.UnlockElement
            });
        }

        public void Open(Framework.Spread spreadData)
        {
            // Open only sets up the layout and clears the rows. The rows themselves appear on the
            // next Update.
            this.resize(spreadData.Type == Framework.Spread.Types.Normal);
            this.leftPageContainer.SetActive(spreadData.HasLeftPage);
            this.rightPageContainer.SetActive(spreadData.HasRightPage);
            this.spreadData = spreadData;
            this.clearElements();
            // The rows were just cleared, so updateLockState finds none unlocked and sets the
            // Second state.
            this.updateLockState();
            this.IsOpen = true;
        }

        private void Update()
        {
            // Checked every frame. Any change to a page's list that alters its content hash
            // rebuilds that page's rows, and a page the spread lacks is skipped.
            if (this.spreadData.HasLeftPage && this.spreadData.LeftPageElements.GetContentHashCode() != this.leftPageElementHash)
            {
                this.clearPageElements(this.leftPageElements, ref this.leftPageElementHash);
                this.leftPageElementHash = this.spawnElements(this.spreadData.LeftPageElements, this.leftPageElementsContainer, ref this.leftPageElements);
            }

            if (this.spreadData.HasRightPage && this.spreadData.RightPageElements.GetContentHashCode() != this.rightPageElementHash)
            {
                this.clearPageElements(this.rightPageElements, ref this.rightPageElementHash);
                this.rightPageElementHash = this.spawnElements(this.spreadData.RightPageElements, this.rightPageElementsContainer, ref this.rightPageElements);
            }
        }

        /// <summary>
        /// Writes IsLocked on both the row and its element data, then posts RefreshToolbar so the
        /// toolbar re-reads the data. No per-element LockElement message is posted.
        /// </summary>
        private void lockElements()
        {
            this.allElements.ForEach(delegate (SpreadHierarchyElementPrefab x)
            {
                x.IsLocked = true;
                x.ElementData.IsLocked = true;
            });

            this.PostMessage(Events.RefreshToolbar);
            this.lockButton.CurrentState = TwoStateButton.States.Second;
        }

        private void unlockElements()
        {
            this.allElements.ForEach(delegate (SpreadHierarchyElementPrefab x)
            {
                x.IsLocked = false;
                x.ElementData.IsLocked = false;
            });

            this.PostMessage(Events.RefreshToolbar);
            this.lockButton.CurrentState = TwoStateButton.States.First;
        }

        private void closeClicked()
        {
            this.Hide();
        }

        /// <summary>
        /// IsSelected compares by reference with the stored selection, so the highlight survives a
        /// rebuild. The returned hash is of the data list used, and Update stores it as that page's
        /// hash.
        /// </summary>
        private int spawnElements(List<Jalnolin.Framework.Elements.Element> elementDataList, Transform container, ref List<SpreadHierarchyElementPrefab> prefabList)
        {
            foreach (var elementData in elementDataList)
            {
                this.elementPrefab.SetActive(true);
                var instance = this.elementPrefab.Spawn<SpreadHierarchyElementPrefab>(container, false);
                instance.ElementData = elementData;
                instance.ToggleGroup = this.toggleGroup;
                instance.IsSelected = this.selectedElementData == elementData;
                instance.OnClick += this.onElementSelected;
                instance.OnLockElementClicked += this.onLockClicked;
                instance.OnUnlockElementClicked += this.onUnlockClicked;
                prefabList.Add(instance);

                this.elementPrefab.SetActive(false);
            }

            return elementDataList.GetContentHashCode();
        }

        private void onUnlockClicked(SpreadHierarchyElementPrefab elementPrefab)
        {
            // Posts first, then recomputes the lock-all button from the rows. While open, the
            // panel also receives this message itself and recomputes again.
            this.Post(Events.UnlockElement, elementPrefab.ElementData);
            this.updateLockState();
        }

        private void onLockClicked(SpreadHierarchyElementPrefab elementPrefab)
        {
            this.Post(Events.LockElement, elementPrefab.ElementData);
            this.updateLockState();
        }

        private void onElementSelected(SpreadHierarchyElementPrefab elementPrefab)
        {
            // Only posts the row's element data. Row highlights change in the ElementSelected
            // handler below, not here.
            this.Post(Events.ElementSelected, elementPrefab.ElementData);
        }

        private void resize(bool isNormalSpread)
        {
            this.popupContainer.sizeDelta = new Vector2(isNormalSpread ? this.originalSize : (this.originalSize * SINGLE_PAGE_SIZE_MODIFIER), this.popupContainer.sizeDelta.y);
        }

        /// <summary>
        /// Clears the rows and resets both hashes, so the next Open starts from no rows.
        /// </summary>
        public void Hide()
        {
            this.clearElements();
            this.IsOpen = false;
        }

        /// <summary>
        /// Setting hash to -1 through ref makes Update rebuild this page on the next frame.
        /// </summary>
        private void clearPageElements(List<SpreadHierarchyElementPrefab> prefabList, ref int hash)
        {
            prefabList.ForEach(delegate (SpreadHierarchyElementPrefab x) { Destroy(x.gameObject); });
            prefabList.Clear();
            hash = -1;
        }

        /// <summary>
        /// Does the same work as clearPageElements for the right page's rows and hash.
        /// </summary>
        private void clearRightPageElements()
        {
            this.rightPageElements.ForEach(delegate (SpreadHierarchyElementPrefab x) { Destroy(x.gameObject); });
            this.rightPageElements.Clear();
            this.rightPageElementHash = -1;
        }

        private void clearElements()
        {
            this.clearPageElements(this.leftPageElements, ref this.leftPageElementHash);
            this.clearPageElements(this.rightPageElements, ref this.rightPageElementHash);
        }

        private void updateLockState()
        {
            // Second when no row is unlocked, which includes having no rows at all. First as soon
            // as one row is unlocked. Example: three rows, one of them unlocked, gives First.
            this.lockButton.CurrentState = !this.allElements.Exists(x => x.ElementData.IsLocked == false) ? TwoStateButton.States.Second : TwoStateButton.States.First;
        }

        #region eventHandling

        public void onMessageReceived(int messageType, Jalnolin.Authoring.Ui.Element payload)
        {
            switch ((Events)messageType)
            {
                case Events.ElementSelected:

                    // A null payload keeps the previous selection. While open, each row's
                    // highlight is set by comparing with the new data. While closed, only the
                    // stored data changes, and it is applied when rows are next spawned.
                    if (payload != null)
                    {
                        this.selectedElementData = payload.Data;

                        if (this.isOpen && this.allElements != null)
                        {
                            this.allElements.ForEach(x => x.IsSelected = x.ElementData == this.selectedElementData);
                        }
                    }

                    break;
            }
        }

        public void onMessageReceived(int messageType, Jalnolin.Framework.Page payload1, Jalnolin.Framework.Elements.Element payload2)
        {
            switch ((Events)messageType)
            {
                case Events.ElementCreated:
                case Events.ElementDeleted:

                    // Clearing is enough, since Update rebuilds both pages from the spread data on
                    // the next frame. While closed nothing is cleared, because Open clears anyway.
                    if (this.isOpen)
                    {
                        this.clearElements();
                    }

                    break;
            }
        }

        public void onMessageReceived(int messageType, int payload)
        {
            switch ((Events)messageType)
            {
                case Events.SpreadSelected:
                case Events.CloseAllDialogRequested:

                    // Both messages carry an int payload that this handler ignores.
                    this.Hide();

                    break;
            }
        }

        /// <summary>
        /// ElementMoved arrives here and the panel takes no action.
        /// </summary>
        public void onMessageReceived(int messageType, Jalnolin.Authoring.Ui.Element payload1, Vector3 payload2)
        {
        }

        public void onMessageReceived(int messageType, Jalnolin.Framework.Elements.Element payload)
        {
            switch ((Events)messageType)
            {
                case Events.LockElement:
                case Events.UnlockElement:

                    // Only the lock-all button's state is recomputed. The rows' own lock displays
                    // are left as they are.
                    if (this.isOpen)
                    {
                        this.updateLockState();
                    }

                    break;
            }
        }

        #endregion
    }
}
