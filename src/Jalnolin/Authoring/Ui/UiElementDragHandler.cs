using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Jalnolin.Authoring.Ui
{
    /// <summary>
    /// Handles all actions necessary for detecting dragging of a ui element.
    /// </summary>
    [RequireComponent(typeof(LayoutElement))]
    [RequireComponent(typeof(RectTransform))]
    public class UiElementDragHandler<T> : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
    {
        #region Public Types
        /// <summary>
        /// Convenience delegate type.
        /// </summary>
        public delegate void VoidDelegate();

        /// <summary>
        /// Convenience delegate type.
        /// </summary>
        /// <param name="index">Relative sibling index of hovered ui element.</param>
        public delegate void SiblingIndexDelegate(int index);
        #endregion

        #region Public Fields
        /// <summary>
        /// Callback called when dragging should start.
        /// </summary>
        public VoidDelegate OnDragStarted;

        /// <summary>
        /// Callback called during dragging.
        /// </summary>
        public VoidDelegate OnDragged;

        /// <summary>
        /// Callback called when dragging ends.
        /// </summary>
        public VoidDelegate OnDragEnded;

        /// <summary>
        /// Callback called when hovering on another handle entering.
        /// </summary>
        public SiblingIndexDelegate OnPointerEntered;

        /// <summary>
        /// Callback called when hovering ends.
        /// </summary>
        public VoidDelegate OnPointerExited;
        #endregion

        #region Private Fields
        /// <summary>
        /// draggingSiblingIndex is -1 whenever no drag is in progress. OnDrag and OnEndDrag ignore
        /// events in that state.
        /// </summary>
        private LayoutElement layoutElement;
        private RectTransform rectTransform;
        private int draggingSiblingIndex = -1;
        private int newPosition;
        private Vector3 localClickPosition;
        private GameObject empty;
        private IDragHandlerCoordinator coordinator;
        #endregion

        #region Accessors
        /// <summary>
        /// Must be set before a drag begins, because OnDrag reads HoveredIndex from it.
        /// </summary>
        public IDragHandlerCoordinator Coordinator { set { coordinator = value; } }
        #endregion

        /// <summary>
        /// Initializes the class.
        /// </summary>
        void Awake()
        {
            layoutElement = GetComponent<LayoutElement>();
            rectTransform = GetComponent<RectTransform>();
        }

        #region DragHandler Implementation
        /// <summary>
        /// Initializes dragging.
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public void OnBeginDrag(PointerEventData eventData)
        {
            // Lifts the element out of the layout group so it can follow the pointer freely.
            layoutElement.ignoreLayout = true;

            // Stores the original index before moving the element to the end, so the placeholder
            // can take its slot.
            draggingSiblingIndex = transform.GetSiblingIndex();
            // Moving it last draws the dragged element above its siblings.
            transform.SetAsLastSibling();
            // The grab point is kept so the element does not jump to put its pivot under the
            // pointer.
            localClickPosition = eventData.GetLocalPointerPosition(rectTransform);
            // A placeholder keeps the gap in the layout where the dragged element will land. It is
            // destroyed in OnEndDrag.
            empty = new GameObject("empty");
            empty.AddComponent<RectTransform>();
            // worldPositionStays is false so the placeholder takes the parent's local space, as
            // layout children do.
            empty.transform.SetParent(transform.parent, false);
            empty.transform.SetSiblingIndex(draggingSiblingIndex);

            if(OnDragStarted != null)
            {
                OnDragStarted();
            }
        }

        /// <summary>
        /// Dragging in progress.
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public void OnDrag(PointerEventData eventData)
        {
            if (draggingSiblingIndex != -1)
            {
                transform.position = eventData.GetAbsolutePointerPosition();

                // Subtracts the grab offset after the absolute move, keeping the original click
                // point under the pointer.
                transform.localPosition -= localClickPosition;

                // The placeholder follows the hovered slot, so the gap previews the drop position.
                empty.transform.SetSiblingIndex(coordinator.HoveredIndex);

                if(OnDragged != null)
                {
                    OnDragged();
                }
            }
        }

        /// <summary>
        /// Dragging ended.
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public void OnEndDrag(PointerEventData eventData)
        {
            if(draggingSiblingIndex != -1)
            {
                // The element lands in the placeholder's slot, the one last hovered.
                newPosition = empty.transform.GetSiblingIndex();
                // The placeholder is destroyed before reordering so it does not count toward
                // sibling indices.
                Destroy(empty);
                transform.SetSiblingIndex(newPosition);
                draggingSiblingIndex = -1;
                // Returning to layout last lets the group place the element at its new index.
                layoutElement.ignoreLayout = false;

                if(OnDragEnded != null)
                {
                    OnDragEnded();
                }
            }
        }
        #endregion

        #region PointerHandler Implementation
        /// <summary>
        /// Mouse pointer entered.
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if(OnPointerEntered != null)
            {
                // Reports the hovered element's current sibling index, which coordinators can use
                // as a drop target.
                OnPointerEntered(transform.GetSiblingIndex());
            }
        }

        /// <summary>
        /// Mouse pointer exited.
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public void OnPointerExit(PointerEventData eventData)
        {
            if(OnPointerExited != null)
            {
                OnPointerExited();
            }
        }
        #endregion
    }
}
