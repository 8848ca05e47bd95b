/*
 * Lets the user drag a panel by any point while keeping the grabbed point under the pointer.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalnolin.Authoring.Ui
{
    [DisallowMultipleComponent]
    public class DraggablePanel : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] RectTransform dragRect;

        RectTransform rectTransform;
        Vector3 localClickPosition;
        Vector3 startPosition;

        void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
        }
    
        public void OnBeginDrag(PointerEventData eventData)
        {
            // The pointer's offset inside the panel at drag start. It is subtracted later so the
            // panel's pivot does not jump to the pointer.
            localClickPosition = eventData.GetLocalPointerPosition(rectTransform);
            startPosition = transform.position;
        }

        public void OnDrag(PointerEventData eventData)
        {
            var position = eventData.GetAbsolutePointerPosition();
            // A zero position is treated as no usable pointer position, and the panel goes back to
            // where the drag began.
            if (position != Vector3.zero)
            {
                transform.position = eventData.GetAbsolutePointerPosition();
                transform.localPosition -= localClickPosition;
            }
            else
            {
                transform.position = startPosition;
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
