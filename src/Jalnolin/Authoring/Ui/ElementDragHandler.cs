/*
 * Moves an element with the pointer while keeping the point where it was grabbed under the cursor,
 * and reports each step and the net move through callbacks. Each drag phase first checks the
 * TransformPanner and defers to it while it is panning. Each phase also ignores elements whose
 * data is locked. TransformPanner has no null check, so it must be assigned before any drag
 * starts.
 */
namespace Jalnolin.Authoring.Ui
{
    using System;
    using Common;
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// Handles dragging the selected element
    /// </summary>
    [RequireComponent(typeof(Element), typeof(RectTransform))]
    public class ElementDragHandler : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        private Element element;
        private RectTransform rectTransform;
        private Vector3 startPosition;
        /// <summary>
        /// Pointer position inside the element's rect at drag start. It is subtracted after each
        /// move so the grabbed spot stays under the pointer.
        /// </summary>
        private Vector3 localClickPosition;

        [SerializeField] private float startDragThreshold = 0.2f;

        public TransformPanner TransformPanner { private get; set; }
        public Action<Vector2, Vector2> OnElementDrag { get; set; }
        public Action<Vector2, Vector2> OnElementEndDrag { get; set; }

        public void Awake()
        {
            this.element = this.GetComponent<Element>();
            this.rectTransform = this.GetComponent<RectTransform>();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Don't drag the element if it's panning the transform display
            if (this.TransformPanner.IsPanning)
            {
                // Forwarding begin-drag lets the panner take over this pointer stream.
                this.TransformPanner.OnBeginDrag(eventData);
                return;
            }

            if (this.element.Data.IsLocked)
            {
                return;
            }

            // Saved so end-drag can tell whether the element actually moved.
            this.startPosition = this.element.Position;

            this.localClickPosition = eventData.GetLocalPointerPosition(this.rectTransform);
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Don't drag the element if it's panning the transform display
            if (this.TransformPanner.IsPanning)
            {
                this.TransformPanner.OnDrag(eventData);
                return;
            }

            if (this.element.Data.IsLocked)
            {
                return;
            }

            var originalPosition = this.element.Position;

            // First the element's origin jumps to the pointer, then it is shifted back by the grab
            // offset. For example, grabbing 10 units right of the pivot leaves the pivot 10 units
            // left of the pointer.
            this.element.transform.position = eventData.GetAbsolutePointerPosition();
            this.element.transform.localPosition -= this.localClickPosition;

            // Assigning Position to itself sends the raw transform move through the Position
            // property's setter, so whatever that setter applies also runs for the new position.
            this.element.Position = this.element.Position;

            if (this.OnElementDrag != null)
            {
                // Receives the positions before and after this single step, once per drag event.
                this.OnElementDrag(originalPosition, this.element.Position);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Unlike the begin and drag phases, end-drag is not forwarded to the panner.
            if (this.TransformPanner.IsPanning)
            {
                return;
            }

            if (this.element.Data.IsLocked)
            {
                return;
            }

            // Only a net move fires OnElementEndDrag. Dropping the element back on its start
            // position reports nothing.
            if (this.startPosition != this.element.Position && this.OnElementEndDrag != null)
            {
                this.OnElementEndDrag(this.startPosition, this.element.Position);
            }
        }
    }
}
