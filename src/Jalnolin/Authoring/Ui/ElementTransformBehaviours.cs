/*
 * Two drag behaviours that the grab-point container drives on the selected element. The rotator
 * turns the element about the container's rotation pivot. The resizer grows or shrinks the element
 * with the handle opposite the dragged one held fixed. Each behaviour records the starting value
 * when the drag starts. On drag end it calls the element's callback with the old value, but only
 * if the value changed. During a resize the pivot of both the element and the container moves to
 * the opposite handle, and it is restored to the centre afterwards.
 */
namespace Jalnolin.Authoring.Ui
{
    using Framework;
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// Rotates the selected element
    /// </summary>
    public class ElementRotator : IElementTransformBehaviour
    {
        private GrabPointContainer container;
        private float oldRotation;

        public ElementRotator(GrabPointContainer container)
        {
            this.container = container;
        }

        public void OnDragEnded(Element element, GrabPoint.DragEventData dragEventData)
        {
            if (this.oldRotation != element.Rotation && element.OnRotate != null)
            {
                element.OnRotate(this.oldRotation);
            }
        }

        public void OnDragStarted(Element element, GrabPoint.DragEventData dragEventData)
        {
            this.oldRotation = element.Rotation;
        }

        public void OnMouseDrag(Element element, GrabPoint.DragEventData dragEventData)
        {
            var grabPointPosition = (Vector2) this.container.DraggedPoint.transform.localPosition;
            var grabPointToPivot = grabPointPosition - this.container.RotationPivot;
            // Vector2.Angle is unsigned, so this is 0 to 180 degrees between the container's up
            // and the direction from the pivot to the handle.
            var angleFromGrabPointToUp = Vector2.Angle(this.container.transform.up, grabPointToPivot.normalized);

            // The sign of the cross product's z tells which side of up the vector lies on, and
            // positive z becomes 360 minus the angle. With up at (0,1), a vector to the right
            // gives z of -1 and stays 90. A vector to the left gives z of 1 and becomes 270.
            if (Vector3.Cross(this.container.transform.up, grabPointToPivot).z > 0)
            {
                angleFromGrabPointToUp = 360 - angleFromGrabPointToUp;
            }

            var pointerPosition = dragEventData.EventData.GetLocalPointerPosition(this.container.RectTransform);
            var pointerToPivot = (Vector2) pointerPosition - this.container.RotationPivot;
            var angleFromPointerToUp = Vector2.Angle(this.container.transform.up, pointerToPivot.normalized);

            if (Vector3.Cross(this.container.transform.up, pointerToPivot).z > 0)
            {
                angleFromPointerToUp = 360 - angleFromPointerToUp;
            }

            // Rotation changes by the handle's angle minus the pointer's angle. For example, a
            // handle at 90 and a pointer at 100 adds -10 this step.
            element.Rotation += angleFromGrabPointToUp - angleFromPointerToUp;
        }
    }

    /// <summary>
    /// Resizes the selected element
    /// </summary>
    public class ElementResizer : IElementTransformBehaviour
    {
        private GrabPointContainer container;
        private Vector2 oldPosition;
        private Vector2 oldSize;
        private readonly Vector2 centeredPivot = Vector2.one * 0.5f;

        public ElementResizer(GrabPointContainer container)
        {
            this.container = container;
        }

        public void OnDragEnded(Element element, GrabPoint.DragEventData dragEventData)
        {
            // The centred pivot is restored before the size comparison and the callback.
            this.setPivot(element, this.centeredPivot);

            if (this.oldSize != element.Size && element.OnResizeEnded != null)
            {
                // The callback receives the size and position captured at drag start.
                element.OnResizeEnded(this.oldSize, this.oldPosition);
            }
        }

        public void OnDragStarted(Element element, GrabPoint.DragEventData dragEventData)
        {
            this.oldPosition = element.Position;
            this.oldSize = element.Size;

            // The opposite handle's position, normalised within the element's rect, becomes the
            // pivot. A bottom-left handle gives (0,0), so the element grows away from that fixed
            // corner.
            var pivot = Rect.PointToNormalized(((RectTransform) element.transform).rect,
                dragEventData.OppositePoint.localPosition);
            this.setPivot(element, pivot);
        }

        public void OnMouseDrag(Element element, GrabPoint.DragEventData dragEventData)
        {
            // The pivot is briefly centred to read the size and position in centred terms for the
            // OnResize callback. The drag pivot is then put back before the size changes.
            var previousPivot = element.RectTransform.pivot;
            this.setPivot(element, this.centeredPivot);

            var oldSize = element.Size;
            var oldPosition = element.Position;

            this.setPivot(element, previousPivot);

            var dragPointLocalPosition = this.container.DraggedPoint.transform.localPosition;
            var pointerPosition = dragEventData.EventData.GetLocalPointerPosition(this.container.transform);

            // Growth on each axis is the pointer's absolute local coordinate minus the handle's,
            // which lets handles on the negative side use the same formula. A handle at x 50 and a
            // pointer at x 60 adds 10. An XAxis constraint leaves the width unchanged, and YAxis
            // leaves the height unchanged.
            var x = dragEventData.Constraint == GrabPoint.ConstraintTypes.XAxis
                ? 0
                : Mathf.Abs(pointerPosition.x) - Mathf.Abs(dragPointLocalPosition.x);

            var y = dragEventData.Constraint == GrabPoint.ConstraintTypes.YAxis
                ? 0
                : Mathf.Abs(pointerPosition.y) - Mathf.Abs(dragPointLocalPosition.y);

            element.Size += new Vector2(x, y);

            if (element.OnResize != null)
            {
                element.OnResize(oldSize, oldPosition);
            }
        }

        private void setPivot(Element element, Vector2 pivot)
        {
            // Element and container get the same pivot so the handles stay aligned with the
            // element.
            element.transform.SetPivot(pivot);
            this.container.transform.SetPivot(pivot);
        }
    }
}
