/*
 * Wraps one framework element record in a clickable, draggable UI object and keeps its
 * RectTransform, rotation and sibling order in step with that record. Assigning Data redraws the
 * transform from the record. On the first assignment it also spawns a type-specific child from the
 * image, text or video prefab, chosen through ClassMapper.AuthoringUiMap. Clicks and drags from
 * the Button and ElementDragHandler are forwarded through the OnClick, OnDrag and OnEndDrag
 * callbacks, and clicks are ignored while the TransformPanner is panning. Two pointer-ups in quick
 * succession open the child's editor unless the record is locked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Prime31.MessageKitLite;
using Jalnolin.Framework.Elements;
using Jalnolin.Common;
using Jalnolin.Framework;

namespace Jalnolin.Authoring.Ui
{
    [RequireComponent(typeof(Button))]
    [RequireComponent(typeof(ElementDragHandler))]
    public class Element : MonoBehaviour, IPointerUpHandler, IAnimatable
    {
        #region Datas
        /// <summary>
        /// Time in seconds. Pointer-ups closer together than this count as a double click. For
        /// example, ups at 3.00 s and 3.15 s are 0.15 s apart, which is under 0.2, so OnEdit is
        /// called.
        /// </summary>
        [SerializeField] private float doubleClickThreshold = 0.2f;
        [SerializeField] private GameObject imagePrefab;
        [SerializeField] private GameObject textPrefab;
        [SerializeField] private GameObject videoPrefab;

        private Jalnolin.Framework.Elements.Element data;
        private ElementDragHandler dragHandler;
        /// <summary>
        /// Keys are the authoring UI component types that ClassMapper.AuthoringUiMap produces for a
        /// data type. The map is filled in Awake, so Awake must run before Data is first set.
        /// </summary>
        private Dictionary<Type, GameObject> prefabMap;
        /// <summary>
        /// Stays null until the first Data assignment spawns the type-specific child.
        /// </summary>
        private IUiElement element;
        private float previousClickTime;
        private TransformPanner transformPanner;
        #endregion

        #region Properties
        public Jalnolin.Framework.Elements.Element Data
        {
            get { return data; }
            set
            {
                // The field is stored before updateData runs because Redraw reads it back through
                // data.
                data = value;
                updateData(value);
            }
        }

        public Jalnolin.Framework.FontStyle DefaultFontSettings { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// The setter renames the GameObject to the child type name plus the index, for example
        /// "Image 3". It then moves the object to that sibling slot and stores the index as ZIndex.
        /// data must already be set.
        /// </summary>
        public int Index
        {
            get { return transform.GetSiblingIndex(); }
            set
            {
                var typeName = "Element";
                if (element != null) {
                    typeName = element.GetType().Name;
                }
                name = string.Format("{0} {1}", typeName, value);
                transform.SetSiblingIndex(value);
                data.ZIndex = value;
            }
        }

        public Jalnolin.Framework.Float2 Position
        {
            get { return RectTransform.anchoredPosition; }
            set
            {
                RectTransform.anchoredPosition = value;
                data.Position = value;
            }
        }

        public float Rotation
        {
            // Unity reports Euler z in the range 0 to 360. This maps it to -180 to 180, so 270
            // becomes -90.
            get {
                var angle = transform.rotation.eulerAngles.z;
                if (angle > 180) angle -= 360;
                return angle;
            }
            set {
                // Inputs above 180 are shifted down, so 200 becomes -160. The normalised value is
                // what gets stored in data.
                var newValue = value > 180 ? value - 360 : value;
                transform.rotation = Quaternion.AngleAxis(newValue, transform.forward);
                data.Rotation = newValue;
            }
        }

        public GameObject Graphic
        {
            get { return element != null ? element.Graphic : null; }
        }

        public Jalnolin.Framework.Float2 Size
        {
            get { return RectTransform.sizeDelta; }
            set
            {
                if (RectTransform != null)
                {
                    RectTransform.sizeDelta = value;
                }
                if (element != null)
                {
                    element.Size = value;
                }
                data.Size = value;
                // Writes the current anchoredPosition back into data.Position, keeping the record
                // in line with the RectTransform after the resize.
                Position = Position;
            }
        }

        public RectTransform RectTransform { get; private set; }

        public bool IsSelected { set { element.IsSelected = value; } }

        public Action OnClick { get; set; }

        public Action<Vector2, Vector2> OnDrag { get; set; }
        public Action<Vector2, Vector2> OnEndDrag { get; set; }

        public Action<Vector2, Vector2> OnResize { get; set; }
        public Action<Vector2, Vector2> OnResizeEnded { get; set; }

        public Action<float> OnRotate { get; set; }

        public TransformPanner TransformPanner
        {
            get { return transformPanner; }
            set
            {
                transformPanner = value;
                // The drag handler needs the same panner. It is only available after Awake.
                dragHandler.TransformPanner = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Caches the components and subscribes to the drag handler and Button events. Everything
        /// else here depends on this having run first.
        /// </summary>
        private void Awake()
        {
            RectTransform = GetComponent<RectTransform>();
            dragHandler = GetComponent<ElementDragHandler>();
            dragHandler.OnElementDrag += onElementDrag;
            dragHandler.OnElementEndDrag += onEndElementDrag;
            prefabMap = new Dictionary<Type, GameObject>();
            prefabMap.Add(typeof(Image), imagePrefab);
            prefabMap.Add(typeof(Text), textPrefab);
            prefabMap.Add(typeof(Video), videoPrefab);

            GetComponent<Button>().onClick.AddListener(elementClicked);
        }

        private void onEndElementDrag(Vector2 startPosition, Vector2 endPosition)
        {
            if (OnEndDrag != null)
            {
                OnEndDrag(startPosition, endPosition);
            }
        }

        private void onElementDrag(Vector2 oldPosition, Vector2 newPosition)
        {
            if (OnDrag != null)
            {
                OnDrag(oldPosition, newPosition);
            }
        }

        /// <summary>
        /// Pushes the record's position, rotation and size through the setters, which also write
        /// them back into the record. Rotation is written back normalised.
        /// </summary>
        public void Redraw()
        {
            Position = data.Position;
            Rotation = data.Rotation;
            Size = data.Size;
        }

        private void elementClicked()
        {
            // transformPanner is read without a null check, so TransformPanner must be assigned
            // before any click. A click that ends a pan is not reported.
            if (transformPanner.IsPanning)
            {
                return;
            }
            if (OnClick != null)
            {
                OnClick();
            }
        }

        /// <summary>
        /// Maps the data type to a UI component type and invokes spawnType with that type as T by
        /// reflection. DefaultFontSettings is passed as the child's default data.
        /// </summary>
        private void spawnElement(Type type)
        {
            // Hack to use a generic instead of Type
            var method = GetType().GetMethod("spawnType", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).MakeGenericMethod(new List<Type> { ClassMapper.AuthoringUiMap[type] }.ToArray());
            method.Invoke(this, new object[] { DefaultFontSettings });
        }

        private void spawnType<T>(object defaultData) where T : Component
        {
            // Spawns the prefab registered for T under this transform and casts the component to
            // IUiElement. T must be a key in prefabMap.
            element = (IUiElement)prefabMap[typeof(T)].Spawn<T>(transform);
            element.DefaultData = defaultData;
        }

        private void updateData(Jalnolin.Framework.Elements.Element data)
        {
            // On the first assignment Redraw runs before the child exists, so the Size setter
            // skips it. The child then gets its size from its own Data.
            Redraw();

            if (element == null)
            {
                spawnElement(data.GetType());
            }
            element.Data = data;
        }

        /// <summary>
        /// The IAnimatable tween methods set the properties directly, so every tween step also
        /// updates the record.
        /// </summary>
        public void TweenPosition(Vector3 position)
        {
            Position = position;
        }

        public void TweenRotation(float angle)
        {
            Rotation = angle;
        }

        public void TweenSize(Vector3 size)
        {
            Size = size;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (Data.IsLocked)
            {
                return;
            }
            // Compares the current click with the time of the previous pointer-up. That time is
            // updated on every unlocked pointer-up, whether or not it counted as a double click.
            if ((Time.time - previousClickTime) < doubleClickThreshold)
            {
                element.OnEdit();
            }
            previousClickTime = Time.time;
        }
        #endregion
    }
}
