/*
 * Frames the selected element with grab handles and passes handle drag events on to its own
 * listeners, except while the element's data is locked. Element selection messages, both real and
 * dummy, choose the framed element, and a deletion message for that element's data clears it.
 * Awake scales each handle by Config.GrabPointSize and routes every handle's drag events into the
 * container's private handlers, which then raise the public callbacks. While an element is
 * selected, Update copies the element's position and rotation onto the container each frame, and
 * also its rect size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31.MessageKitLite;
using Jalnolin.Common;
using Jalnolin.Framework;
using Jalnolin.Framework.Elements;

namespace Jalnolin.Authoring.Ui {
    public class GrabPointContainer : MonoBehaviour, IMessageReceiver<Element>, IMessageReceiver<float>, IMessageReceiver<Framework.Page, Framework.Elements.Element> {
        public Action<GrabPoint.DragEventData> OnDragStarted;
        public Action<GrabPoint.DragEventData> OnMouseDragged;
        public Action<GrabPoint.DragEventData> OnDragEnded;

        [SerializeField] private List<GrabPoint> grabPoints;
        private float currentZoom;
        private Element selectedElement;
        private RectTransform elementRectTransform;

        /// <summary>
        /// Does nothing when no element is selected. Handles with no constraint switch into or out
        /// of rotate mode. Constrained handles are hidden while rotating and shown again when
        /// rotation is turned off.
        /// </summary>
        public bool IsRotateHandle {
            set {
                if (selectedElement == null) return;
                grabPoints.ForEach(grabPoint => {
                    if (grabPoint.Constraint == GrabPoint.ConstraintTypes.None)
                        grabPoint.IsRotateHandle = value;
                    else
                        grabPoint.SetActive(!value);
                });
            }
        }
        /// <summary>
        /// Holds the handle being dragged from drag start to drag end. It is null at other times
        /// and is left unchanged for locked elements.
        /// </summary>
        public GrabPoint DraggedPoint { get; private set; }
        public RectTransform RectTransform { get; private set; }
        public Vector2 RotationPivot => RectTransform.pivot;

        public void Awake() {
            RectTransform = this.GetComponent<RectTransform>();
            grabPoints.ForEach(x => {
                x.OnDragStarted += onDragStarted;
                x.OnMouseDragged += onMouseDragged;
                x.OnDragEnded += onDragEnded;

                RectTransform grabPointRectTransform = x.GetComponent<RectTransform>();
                // Scales both the handle's offset and its size by the same factor. For example,
                // with a factor of 2, a handle at (1, 0) sized (10, 10) ends up at (2, 0) sized
                // (20, 20).
                grabPointRectTransform.localPosition = grabPointRectTransform.localPosition * Config.GrabPointSize;
                grabPointRectTransform.sizeDelta = grabPointRectTransform.sizeDelta * Config.GrabPointSize;
            });
            
            currentZoom = Config.InitialZoom;

            // One registration covers both selection kinds, and both reach selectElement.
            this.AddObserver<Element>(Events.ElementSelected, Events.DummyElementSelected);
            this.AddObserver<Framework.Page, Framework.Elements.Element>(Events.ElementDeleted);
            this.AddObserver<float>(Events.WorkspaceZoomed);
        }

        public void OnDestroy() {
            this.RemoveObserver<Element>(Events.ElementSelected, Events.DummyElementSelected);
            this.RemoveObserver<Framework.Page, Framework.Elements.Element>(Events.ElementDeleted);
            this.RemoveObserver<float>(Events.WorkspaceZoomed);
        }
        public void Update() {
            if (selectedElement != null) {
                // The element's rect size is read first. It is written to the element's Size and
                // then, through the chained assignment, to this container's sizeDelta, so the
                // frame matches the element.
                Vector2 size = elementRectTransform.sizeDelta;
                transform.localPosition = selectedElement.transform.localPosition;
                transform.localRotation = selectedElement.transform.localRotation;
                RectTransform.sizeDelta = selectedElement.Size = size;
            }
        }

        private void selectElement(Element element) {
            selectedElement = element;
            // Handles are visible only while an element is selected. Passing null hides them and
            // clears the rect reference, which Update relies on.
            grabPoints.ForEach(x => x.SetActive(element != null));
            elementRectTransform = element != null ? element.transform as RectTransform : null;
        }

        private void onDragStarted(GrabPoint.DragEventData eventData) {
            // Relies on selectedElement being set. The handles that raise these events are only
            // active while an element is selected.
            if (selectedElement.Data.IsLocked) return;
            DraggedPoint = eventData.GrabPoint;
            if (OnDragStarted != null) OnDragStarted(eventData);
        }

        private void onMouseDragged(GrabPoint.DragEventData eventData) {
            if (selectedElement.Data.IsLocked) return;
            if (OnMouseDragged != null) OnMouseDragged(eventData);
        }

        private void onDragEnded(GrabPoint.DragEventData eventData) {
            if (selectedElement.Data.IsLocked) return;
            // DraggedPoint is cleared before listeners run, so during OnDragEnded no point counts
            // as dragged.
            DraggedPoint = null;
            if (OnDragEnded != null) OnDragEnded(eventData);
        }

        private void changeZoom(float newZoom) {
            float diff = (currentZoom - newZoom) / 10f;
            grabPoints.ForEach(x => x.Size += diff);
        }

        public void onMessageReceived(int messageType, Element payload) {
            switch ((Events)messageType) {
                case Events.ElementSelected:
                case Events.DummyElementSelected:
                    selectElement(payload);
                    break;
            }
        }
        public void onMessageReceived(int messageType, float payload) {
            // Not used
        }
        public void onMessageReceived(int messageType, Framework.Page payload1, Framework.Elements.Element payload2) {
            // Deselects only when the deleted element's data is the selected element's Data.
            // Deleting any other element leaves the selection as it is.
            if (messageType == (int)Events.ElementDeleted && selectedElement != null && selectedElement.Data == payload2) selectElement(null);
        }
    }
}
