/*
 * Displays one framework page: a background taken from its settings or from the default settings,
 * plus one Element UI object per element record, spawned in ZIndex order. Each frame it compares
 * content hashes of the record list and the spawned list with cached values. Any difference clears
 * all spawned elements, returning pooled ones to ElementPool, and respawns them from the records.
 * MessageKitLite events drive element creation and deletion for this page, redraws after move,
 * resize and rotate, order refreshes, background changes and selection lookup. Drag, resize and
 * rotate callbacks from elements become undoable actions and events.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Prime31.MessageKitLite;
using Jalnolin.Framework.Elements;
using Jalnolin.Framework;
using Jalnolin.Common;
using Jalnolin.Authoring.Actions;

namespace Jalnolin.Authoring.Ui
{
    [RequireComponent(typeof(UnityEngine.UI.Image))]
    [RequireComponent(typeof(RectTransform))]
    public class Page : MonoBehaviour, IMessageReceiver, IMessageReceiver<Element, Vector2>, IMessageReceiver<Element, float>, IMessageReceiver<Element, Vector3>, IMessageReceiver<Jalnolin.Framework.Page,Jalnolin.Framework.Elements.Element>, IMessageReceiver<Jalnolin.Framework.Elements.Element>
    {
        #region Private fields
        [SerializeField] private GameObject elementPrefab;
        [SerializeField] private Transform elementContainer;
        [SerializeField] private TransformPanner transformPanner;

        private UnityEngine.UI.Image backgroundHolder;
        /// <summary>
        /// Content hash of data.Elements at the last spawn. Clear resets it to 0.
        /// </summary>
        private int dataHash;
        private List<Element> elements = new List<Element>();
        /// <summary>
        /// Content hash of the spawned list at the last spawn. Clear resets it to 0.
        /// </summary>
        private int spawnedHash;
        private Jalnolin.Framework.Page data;
        private PageSettings defaultSettings;
        private Jalnolin.Framework.FontStyle defaultFontSettings;
        #endregion

        #region Properties
        public Jalnolin.Framework.Page Data
        {
            get { return data; }
            set
            {
                // A null page deactivates the object, which also stops Update.
                gameObject.SetActive(value != null);
                data = value;
            }
        }

        /// <summary>
        /// Stores the value in data, including null, then falls back to defaultSettings for the
        /// background. data must not be null. Update calls this every frame.
        /// </summary>
        public PageSettings? Settings {
            set
            {
                data.Settings = value;
                var settings = value ?? defaultSettings;
                applyBackgroundSettings(settings.Background);
            }
        }

        public BackgroundSettings? BackgroundSettings
        {
            set
            {
                // PageSettings is a value type, so this works on a copy that must be written back
                // to data.Settings to take effect.
                var settings = data.Settings ?? new PageSettings();
                settings.Background = value;
                data.Settings = settings;
                applyBackgroundSettings(settings.Background);
            }
        }

        public PageSettings DefaultSettings
        {
            set
            {
                defaultSettings = value;
                if (data != null)
                {
                    // Reapplies the current settings so a new default background shows at once on
                    // a page that has no settings of its own.
                    Settings = data.Settings;
                }
            }
        }

        public Jalnolin.Framework.FontStyle DefaultFontSettings
        {
            set
            {
                defaultFontSettings = value;
                // Only elements that hold a Text record receive the new font. Elements spawned
                // fresh later take the stored value in spawnElement.
                elements.ForEach(x =>
                {
                    if (x.Data is Framework.Elements.Text)
                    {
                        x.DefaultFontSettings = value;
                    }
                });
            }
        }

        #endregion

        #region Methods
        private void Awake()
        {
            backgroundHolder = GetComponent<UnityEngine.UI.Image>();
            // Each subscription here is matched by an unsubscription in OnDestroy.
            this.Observe(Events.ElementOrderChanged, Events.PageBackgroundChanged);
            this.AddObserver<Element, Vector3>(Events.ElementMoved);
            this.AddObserver<Element, Vector2>(Events.ElementResized);
            this.AddObserver<Element, float>(Events.ElementRotated);
            this.AddObserver<Jalnolin.Framework.Page, Jalnolin.Framework.Elements.Element>(Events.ElementCreated, Events.ElementDeleted);
            this.AddObserver<Jalnolin.Framework.Elements.Element>(Events.ElementSelected);
        }

        private void OnDestroy()
        {
            this.StopObserving(Events.ElementOrderChanged, Events.PageBackgroundChanged);
            this.RemoveObserver<Element, Vector3>(Events.ElementMoved);
            this.RemoveObserver<Element, Vector2>(Events.ElementResized);
            this.RemoveObserver<Element, float>(Events.ElementRotated);
            this.RemoveObserver<Jalnolin.Framework.Page, Jalnolin.Framework.Elements.Element>(Events.ElementCreated, Events.ElementDeleted);
            this.RemoveObserver<Jalnolin.Framework.Elements.Element>(Events.ElementSelected);
        }

        public void Clear()
        {
            // Pooled elements are deactivated and parented under the pool for reuse. All others
            // are destroyed.
            elements.ForEach(x => {
                if (ElementPool.IsElementPooled(x))
                {
                    x.gameObject.SetActive(false);
                    x.transform.SetParent(ElementPool.instance.transform);
                }
                else
                {
                    Destroy(x.gameObject);
                }
            });
            elements.Clear();
            // Zeroed hashes make the next Update or updateData respawn, unless both lists also
            // hash to 0.
            spawnedHash = 0;
            dataHash = 0;
        }

        public bool DetachElement(Element element)
        {
            // The UI element is removed only when its record was actually on this page. The
            // GameObject is left to the caller.
            var removed = Data.Elements.Remove(element.Data);
            if (removed)
            {
                elements.Remove(element);
            }
            return removed;
        }

        public void AttachElement(Element element)
        {
            Data.Elements.Add(element.Data);
            elements.Add(element);
        }

        private void Update()
        {
            if (data == null)
            {
                return;
            }
            // Reapplies the settings every frame, which also re-requests the background sprite
            // each frame.
            Settings = data.Settings;
            // A rebuild happens when either the records or the spawned objects changed since the
            // hashes were last taken.
            if (data.Elements.GetContentHashCode() != dataHash || elements.GetContentHashCode() != spawnedHash)
            {
                Clear();
                spawnedHash = spawnElements(data.Elements);
                dataHash = data.Elements.GetContentHashCode();
            }
        }

        /// <summary>
        /// Does the same work as Update on demand. Used after a deletion.
        /// </summary>
        private void updateData()
        {
            if (data == null)
            {
                return;
            }
            Settings = data.Settings;
            if (data.Elements.GetContentHashCode() != dataHash || elements.GetContentHashCode() != spawnedHash)
            {
                Clear();
                spawnedHash = spawnElements(data.Elements);
                dataHash = data.Elements.GetContentHashCode();
            }
        }
        
        private int spawnElements(List<Jalnolin.Framework.Elements.Element> elementData)
        {
            // Spawns in ascending ZIndex order. refreshElementOrder then rewrites each ZIndex from
            // its sibling index.
            var sorted = elementData.OrderBy(x => x.ZIndex).ToList();
            foreach (var item in sorted)
            {
                spawnElement(item);
            }
            return elements.GetContentHashCode();
        }

        private void spawnElement(Jalnolin.Framework.Elements.Element data, bool autoSelect = false)
        {
            // A pooled element is only reparented, activated and redrawn. The callback wiring and
            // font settings in the other branch are not reapplied to it.
            var element = ElementPool.RetrieveElement(data);
            if (element != null)
            {
                element.transform.SetParent(elementContainer);
                element.gameObject.SetActive(true);
                element.Redraw();
            }
            else
            {
                element = elementPrefab.Spawn<Element>(elementContainer);
                element.TransformPanner = transformPanner;
                element.DefaultFontSettings = defaultFontSettings;
                // Data is assigned after the panner and font settings because this assignment
                // spawns the child with DefaultFontSettings as its default data.
                element.Data = data;
                // Provisional ZIndex equal to the current count, so the third element spawned gets
                // 2. refreshElementOrder overwrites it just after.
                element.Data.ZIndex = elements.Count;
                element.OnClick += () => { onElementClicked(element); };
                element.OnDrag += (previousPosition, newPosition) => { onElementDrag(element, previousPosition, newPosition); };
                element.OnEndDrag += (startPosition, endPosition) => { onElementEndDrag(element, startPosition, endPosition); };
                element.OnResizeEnded += (oldSize, oldPosition) => { onElementResizeEnded(element, oldSize, oldPosition); };
                element.OnRotate += (oldRotation) => { onElementRotate(element, oldRotation); };
            }
            elements.Add(element);
            refreshElementOrder();
            // Both hashes are retaken after the ZIndex changes, so the next Update does not see
            // this spawn as a change and rebuild everything.
            dataHash = Data.Elements.GetContentHashCode();
            spawnedHash = elements.GetContentHashCode();
            if (autoSelect)
            {
                // Set for newly created elements so they come up selected.
                this.Post(Events.ElementSelected, element);
            }
        }

        public void StopElements()
        {
            elements.ForEach(x => {
                // Stops any child graphic that can auto-play.
                var graphic = x.Graphic.GetComponent<Jalnolin.Common.IAutoPlayable>();
                if (graphic != null)
                {
                    graphic.Stop();
                }
            });
        }

        private void onElementRotate(Element element, float oldRotation)
        {
            MessageKitLite<IUndoableAction>.Post(Channels.Undoable, new RotateElementAction(element, oldRotation));
        }

        private void onElementResizeEnded(Element element, Vector2 oldSize, Vector2 oldPosition)
        {
            MessageKitLite<IUndoableAction>.Post(Channels.Undoable, new ResizeElementAction(element, oldSize, oldPosition));
        }

        private void onElementEndDrag(Element element, Vector3 startPosition, Vector3 endPosition)
        {
            // Records the drag start position so the move can be undone, then announces the move.
            this.PostAction(new MoveElementAction(element, startPosition));
            this.Post(Events.MoveElement, element, startPosition);
        }

        private void onElementDrag(Element element, Vector3 previousPosition, Vector3 newPosition)
        {
            // Moves the element on every drag step, and the Position setter also updates its
            // record.
            element.Position = newPosition;
            this.Post(Events.ElementDragged, element, newPosition);
        }

        private void onElementClicked(Element element)
        {
            this.Post(Events.ElementSelected, element);
        }

        private void deleteElement(Jalnolin.Framework.Elements.Element data)
        {
            // Matches by record reference. An unknown record is ignored.
            var element = elements.Find(x => x.Data == data);
            if (element == null)
            {
                return;
            }
            if (ElementPool.IsElementPooled(element))
            {
                element.gameObject.SetActive(false);
                element.transform.SetParent(ElementPool.instance.transform);
                // Marked deleted so the pooled object is known to be out of use.
                element.IsDeleted = true;
            }
            else
            {
                Destroy(element.gameObject);
            }
            elements.Remove(element);
            // The spawned list has changed, so updateData rebuilds the page from its records when
            // either hash differs.
            updateData();
        }

        #region Message Handlers
        private void applyBackgroundSettings(BackgroundSettings? settings)
        {
            // Falls back to the default background. defaultSettings.Background must have a value,
            // or .Value throws InvalidOperationException.
            var _settings = settings ?? defaultSettings.Background.Value;
            backgroundHolder.sprite = ImageLibrary.Instance.GetAsset(_settings.ImageId, (sprite) =>
            {
                if (backgroundHolder != null)
                {
                    backgroundHolder.sprite = sprite;
                }
            });
            // With no tint the colour is white, which leaves the sprite's colours unchanged.
            backgroundHolder.color = _settings.Tint ?? Color.white;
        }

        private void refreshElementOrder()
        {
            // The Index setter stores each sibling index as the record's ZIndex and renames the
            // object.
            elements.ForEach(x => x.Index = x.transform.GetSiblingIndex());
        }
        #endregion

        public void onMessageReceived(int messageType, Jalnolin.Framework.Page payload1, Jalnolin.Framework.Elements.Element payload2)
        {
            // Not interrested by the event
            if (payload1 != data)
            {
                // The comparison is by reference, so events for other pages are ignored.
                return;
            }
            switch ((Events)messageType)
            {
                case Events.ElementCreated:
                    spawnElement(payload2, true);
                    break;
                case Events.ElementDeleted:
                    deleteElement(payload2);
                    break;
            }
        }

        public void onMessageReceived(int messageType, Element payload1, Vector3 payload2)
        {
            if (messageType == (int)Events.ElementMoved)
            {
                // Redraws only elements whose record belongs to this page. Redraw reapplies the
                // record's transform values.
                if (elements.Exists(x => x.Data == payload1.Data))
                {
                    payload1.Redraw();
                }
            }
        }

        public void onMessageReceived(int messageType, Element payload1, Vector2 payload2)
        {
            if (messageType == (int)Events.ElementResized)
            {
                if (elements.Exists(x => x.Data == payload1.Data))
                {
                    payload1.Redraw();
                }
            }
        }

        public void onMessageReceived(int messageType, Element payload1, float payload2)
        {
            if (messageType == (int)Events.ElementRotated)
            {
                if (elements.Exists(x => x.Data == payload1.Data))
                {
                    payload1.Redraw();
                }
            }
        }

        public void onMessageReceived(int messageType)
        {
            switch ((Events)messageType)
            {
                case Events.ElementOrderChanged:
                    // One or more GameObject have been moved in the hierarchy, update element Z-indexes
                    refreshElementOrder();
                    break;
                case Events.PageBackgroundChanged:
                    // A page with no data is hidden and has no background to show.
                    if (data != null)
                    {
                        // Passes null when the page has no settings, so applyBackgroundSettings
                        // uses the default background.
                        applyBackgroundSettings(data.Settings.HasValue ? data.Settings.Value.Background : null);
                    }
                    break;
            }
        }

		public void onMessageReceived(int messageType, Jalnolin.Framework.Elements.Element payload)
		{
            if ((int)Events.ElementSelected == messageType)
            {
                if (elements != null)
                {
                    // Turns a record selection into a selection of its UI element. The event is
                    // re-posted with the Element as the payload.
                    var element = elements.Find(x => x.Data == payload);
                    if (element != null)
                    {
                        this.Post(Events.ElementSelected, element);
                    }
                }
            }
		}
        #endregion
    }
}
