/*
 * Lets the user drag a normal spread's thumbnail one step toward a neighbour. At drag start it
 * places drop areas just beyond the adjacent thumbnails and lifts itself out of the layout.
 * Entering an area sets a ±1 step and leaving it resets the step to 0. On drop it puts itself back
 * and, if the step is nonzero, posts ReorderBookPage with the old and new indices for PageManager
 * to swap the model.
 */
using System.Collections.Generic;
using Prime31.MessageKitLite;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui {
    [RequireComponent(typeof(LayoutElement), typeof(RectTransform))]
    public class PageManagerThumbnailDragHandler : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {
        [SerializeField] float startDragThreshold = 0.2f;
        [SerializeField] GameObject dropAreaPrefab;

        LayoutElement layoutElement;
        RectTransform rectTransform;

        /// <summary>
        /// -1 means no drag is in progress; OnDrag and OnEndDrag do nothing then.
        /// </summary>
        int draggingSiblingIndex = -1;
        /// <summary>
        /// The step applied on drop: +1, -1 or 0.
        /// </summary>
        int positionDelta;
        Vector3 localClickPosition;

        List<PageManagerThumbnailDropArea> dropAreas = new List<PageManagerThumbnailDropArea>();

        public void Awake() {
            layoutElement = GetComponent<LayoutElement>();
            rectTransform = GetComponent<RectTransform>();
        }

        public void OnBeginDrag(PointerEventData eventData) {
            draggingSiblingIndex = transform.GetSiblingIndex();
            createDropAreas();

            // Taken out of layout control so it can follow the pointer while the other thumbnails
            // close the gap.
            layoutElement.ignoreLayout = true;
            transform.SetAsFirstSibling();

            localClickPosition = eventData.GetLocalPointerPosition(rectTransform);
        }

        public void OnDrag(PointerEventData eventData) {
            if (draggingSiblingIndex != -1) {
                transform.position = eventData.GetAbsolutePointerPosition();
                // The offset recorded at drag start is subtracted, so the point first grabbed
                // stays under the pointer.
                transform.localPosition -= localClickPosition;
            }
        }

        public void OnEndDrag(PointerEventData eventData) {
            if (draggingSiblingIndex != -1) {
                // DestroyImmediate removes the areas before the index is used, so they no longer
                // count as siblings.
                removeDropAreas();

                layoutElement.ignoreLayout = false;

                // With thumbnails as the only children, the sibling index equals the spread index;
                // for example, dragging spread 3 onto the area after spread 4 gives 3 + 1 = 4.
                int newIndex = draggingSiblingIndex + positionDelta;
                transform.SetSiblingIndex(newIndex);

                if (positionDelta != 0) {
                    this.Post(Events.ReorderBookPage, draggingSiblingIndex, newIndex);
                }

                draggingSiblingIndex = -1;
            }
        }

        private void removeDropAreas() {
            dropAreas.ForEach(x => DestroyImmediate(x.gameObject));
            dropAreas.Clear();
        }

        private void createDropAreas() {
            int childCount = transform.parent.childCount;

            // With thumbnails as the only children, this area is skipped when the next thumbnail
            // is the back cover. Otherwise it goes at d+2, after the next thumbnail.
            if (draggingSiblingIndex < childCount - 2) {
                PageManagerThumbnailDropArea dropArea = dropAreaPrefab.Spawn<PageManagerThumbnailDropArea>(transform.parent);
                dropArea.transform.SetSiblingIndex(draggingSiblingIndex + 2);

                dropArea.OnEnter += enteredArea;
                dropArea.OnExit += exitedArea;

                dropArea.DraggedObject = gameObject;
                dropAreas.Add(dropArea);
            }

            // This area is skipped when the previous thumbnail is the front cover. Otherwise it
            // goes at d-1, before the previous thumbnail, so neither cover can be swapped.
            if (draggingSiblingIndex > 1) {
                PageManagerThumbnailDropArea dropArea = dropAreaPrefab.Spawn<PageManagerThumbnailDropArea>(transform.parent);
                dropArea.transform.SetSiblingIndex(draggingSiblingIndex - 1);

                dropArea.OnEnter += enteredArea;
                dropArea.OnExit += exitedArea;

                dropArea.DraggedObject = gameObject;
                dropAreas.Add(dropArea);
            }
        }

        private void enteredArea(PageManagerThumbnailDropArea area) {
            // Only the sign matters. The area before ends up at index d once the dragged item
            // moves to the front, so the difference is 0 and gives -1. The area after sits at d+3
            // and gives +1.
            positionDelta = area.transform.GetSiblingIndex() - draggingSiblingIndex > 0 ? 1 : -1;
        }

        private void exitedArea(PageManagerThumbnailDropArea area) {
            positionDelta = 0;
        }
    }
}
