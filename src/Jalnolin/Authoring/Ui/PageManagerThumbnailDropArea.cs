/*
 * Marks a drop target for a thumbnail drag: while the matching dragged object is over it, it uses
 * the hover colour and notifies OnEnter, and it restores its colour and notifies OnExit when the
 * object leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui {
    [RequireComponent(typeof(UnityEngine.UI.Image))]
    public class PageManagerThumbnailDropArea : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
        public delegate void PointerEnterDelegate(PageManagerThumbnailDropArea area);
        public delegate void PointerExitDelegate(PageManagerThumbnailDropArea area);

        public GameObject DraggedObject { get; set; }
        public PointerEnterDelegate OnEnter { get; set; }
        public PointerExitDelegate OnExit { get; set; }

        [SerializeField] Color hoverColor;

        UnityEngine.UI.Image image;
        Color originalColor;

        public void Awake() {
            image = GetComponent<UnityEngine.UI.Image>();
            originalColor = image.color;
        }

        public void OnPointerEnter(PointerEventData eventData) {
            // Pointers with no drag, or dragging some other object, are ignored, so only the drag
            // that created this area changes its state.
            if (eventData.dragging && eventData.pointerDrag == DraggedObject) {
                image.color = hoverColor;

                if (OnEnter != null) {
                    OnEnter(this);
                }
            }
        }

        public void OnPointerExit(PointerEventData eventData) {
            if (eventData.dragging && eventData.pointerDrag == DraggedObject) {
                image.color = originalColor;

                if (OnExit != null) {
                    OnExit(this);
                }
            }
        }
    }
}
