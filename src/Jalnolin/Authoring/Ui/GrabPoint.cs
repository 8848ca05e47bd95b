/*
 * A single drag handle that forwards its begin, drag and end events as DragEventData carrying
 * itself, the pointer event, its axis constraint and the handle opposite it. It switches its
 * sprite between scale and rotate modes. It also sets a software cursor on hover and keeps the
 * hover cursor for the whole drag, even if the pointer leaves. Size keeps the handle square and
 * clamps it between the configured limits.
 */
namespace Jalnolin.Authoring.Ui
{
    using System;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    [RequireComponent(typeof(UnityEngine.UI.Image))]
    public class GrabPoint : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler,
        IPointerExitHandler
    {
        public enum ConstraintTypes
        {
            None,
            XAxis,
            YAxis
        }

        public struct DragEventData
        {
            public GrabPoint GrabPoint;
            public PointerEventData EventData;
            public ConstraintTypes Constraint;
            /// <summary>
            /// The handle across from this one. The resizer uses its position as the fixed pivot.
            /// </summary>
            public Transform OppositePoint;
        }

        private UnityEngine.UI.Image image;
        /// <summary>
        /// True from drag begin to drag end. While it is set, pointer-exit leaves the hover cursor
        /// in place.
        /// </summary>
        private bool dragged;
        private bool isRotateHandle;

        [SerializeField] private float minimumSize = 5f;
        [SerializeField] private float maximumSize = 50f;
        [SerializeField] private ConstraintTypes constraint;
        [SerializeField] private Transform oppositePoint;
        [SerializeField] private Sprite scaleSprite;
        [SerializeField] private Sprite rotateSprite;
        [SerializeField] private Texture2D hoverCursor;
        [SerializeField] private Texture2D defaultCursor;
        [SerializeField] private Vector2 defaultCursorHotspot;

        public Action<DragEventData> OnDragStarted;
        public Action<DragEventData> OnMouseDragged;
        public Action<DragEventData> OnDragEnded;
        
        public bool IsRotateHandle
        {
            get { return this.isRotateHandle; }
            set
            {
                this.isRotateHandle = value;

                // Before Awake the image is null, so only the flag is stored. The sprite is not
                // updated until the next assignment.
                if (this.image != null)
                {
                    this.image.sprite = value ? this.rotateSprite : this.scaleSprite;
                }
            }
        }

        public float Size
        {
            get { return ((RectTransform) this.transform).sizeDelta.x; }
            set
            {
                // With the default limits, a value of 80 becomes 50. The handle then measures 50
                // by 50 and is placed at (50, 50) in its parent's local space.
                var size = Mathf.Clamp(value, this.minimumSize, this.maximumSize);
                var rt = (RectTransform) this.transform;

                rt.sizeDelta = Vector2.one * size;
                rt.localPosition = Vector2.one * size;
            }
        }

        public ConstraintTypes Constraint
        {
            get { return this.constraint; }
        }

        public void Awake()
        {
            this.image = this.GetComponent<UnityEngine.UI.Image>();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // The flag is set before the callback so that any pointer-exit during the drag is
            // ignored.
            this.dragged = true;
            
            if (this.OnDragStarted != null)
            {
                this.OnDragStarted(new DragEventData()
                {
                    GrabPoint = this,
                    EventData = eventData,
                    Constraint = this.Constraint,
                    OppositePoint = this.oppositePoint
                });
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            this.dragged = false;
            
            if (this.OnDragEnded != null)
            {
                this.OnDragEnded(new DragEventData()
                {
                    GrabPoint = this,
                    EventData = eventData,
                    Constraint = this.Constraint,
                    OppositePoint = this.oppositePoint
                });
            }

            // Restores the default cursor after a drag, because the exit that happened during the
            // drag was skipped. This also runs when the pointer is still over the handle.
            this.OnPointerExit(null);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (this.OnMouseDragged != null)
            {
                this.OnMouseDragged(new DragEventData()
                {
                    GrabPoint = this,
                    EventData = eventData,
                    Constraint = this.Constraint,
                    OppositePoint = this.oppositePoint
                });
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // The hotspot is the centre of the hover texture, so a 32 by 32 cursor uses (16, 16).
            Cursor.SetCursor(this.hoverCursor, new Vector2(this.hoverCursor.width, this.hoverCursor.height) * 0.5f,
                CursorMode.ForceSoftware);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (this.dragged)
            {
                return;
            }
            
            Cursor.SetCursor(this.defaultCursor, this.defaultCursorHotspot, CursorMode.ForceSoftware);
        }
    }
}
