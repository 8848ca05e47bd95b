// Stand-in for Unity's EventSystem (with the part of its input module and ExecuteEvents that delivers the host's pointer events).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private const float ClickInterval = 0.3f;
        private const float DragThreshold = 10;

        private static readonly List<EventSystem> systems = new List<EventSystem>();

        // The host's one pointer: the object it is over, with the parents that got enter.
        private static GameObject pointerOver;
        private static readonly List<GameObject> hovered = new List<GameObject>();
        private static GameObject lastPress;
        private static float lastClickTime;
        private static int clickCount;

        private GameObject selected;
        private bool selectionGuard;

        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[0] : null; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            systems.Add(this);
        }

        protected override void OnDisable()
        {
            systems.Remove(this);
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // Unity logs an error when a selection is set from inside OnSelect or OnDeselect and
            // then returns; this stub returns silently with no error.
            if (selectionGuard || selected == this.selected)
                return;
            selectionGuard = true;
            ExecuteEvents.Execute<IDeselectHandler>(this.selected, h => h.OnDeselect(pointer));
            this.selected = selected;
            ExecuteEvents.Execute<ISelectHandler>(this.selected, h => h.OnSelect(pointer));
            selectionGuard = false;
        }

        // Nothing is hit-tested by position: the result is the UI object the pointer is over.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (pointerOver != null && pointerOver.activeInHierarchy && pointerOver.transform is RectTransform)
                raycastResults.Add(new RaycastResult { gameObject = pointerOver });
        }

        public static bool Click(GameObject target)
        {
            return Gesture(target, Vector2.zero);
        }

        public static bool Drag(GameObject target, Vector2 delta)
        {
            return Gesture(target, delta);
        }

        public static bool Drag(GameObject target, Vector2 delta, Func<GameObject> dropOn)
        {
            return Gesture(target, delta, dropOn);
        }

        public static void Hover(GameObject target)
        {
            MovePointer(target, NewPointerData(target));
        }

        public static bool Type(GameObject target, string text)
        {
            UI.InputField field = target != null ? target.GetComponent<UI.InputField>() : null;
            if (field == null || !field.IsActive() || !field.IsInteractable() || !Click(target))
                return false;
            field.ActivateInputField();
            if (text.Length == 0)
                field.DeleteAll();
            foreach (char c in text)
                field.Append(c);
            field.DeactivateInputField();
            return true;
        }

        public static bool SelectText(GameObject target, int start, int end)
        {
            UI.InputField field = target != null ? target.GetComponent<UI.InputField>() : null;
            if (field == null || !field.IsActive() || !field.IsInteractable() || (!field.isFocused && !Click(target)))
                return false;
            field.ActivateInputField();
            field.SetSelection(start, end);
            return true;
        }

        // Press on target, move by delta, release, as Unity's StandaloneInputModule handles a mouse
        // button.
        private static bool Gesture(GameObject target, Vector2 delta, Func<GameObject> dropOn = null)
        {
            // Unity's GraphicRaycaster also needs a Graphic with raycastTarget set and honours a
            // CanvasGroup's ignoreParentGroups; here only the active state and blocksRaycasts
            // along the parents count.
            if (!IsHit(target))
                return false;
            PointerEventData data = NewPointerData(target);
            MovePointer(target, data);

            EventSystem system = current;
            if (system != null && ExecuteEvents.GetEventHandler<ISelectHandler>(target) != system.selected)
                system.SetSelectedGameObject(null, data);
            GameObject press = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(data))
                ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            float time = Time.unscaledTime;
            clickCount = press == lastPress && time - lastClickTime < ClickInterval ? clickCount + 1 : 1;
            lastPress = press;
            lastClickTime = time;
            data.clickCount = clickCount;
            data.pointerPress = press;
            // On press, Unity also sends IInitializePotentialDragHandler to the drag handler; this
            // stub never sends that event.
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(target);

            // A steady move: the drag begins where the pointer passes the threshold, then one more
            // drag step to the end, a frame later (Unity takes one pointer move a frame). The pointer
            // comes over the drop in that last move, so enter and exit go before its drag step.
            bool eligibleForClick = true;
            Vector2 start = data.position;
            float length = delta.magnitude;
            if (data.pointerDrag != null && length >= DragThreshold)
            {
                data.delta = delta * (DragThreshold / length);
                data.position = start + data.delta;
                ExecuteEvents.Execute<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
                data.dragging = true;
                if (data.pointerPress != data.pointerDrag)
                {
                    ExecuteEvents.Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                    eligibleForClick = false;
                    data.pointerPress = null;
                }
                ExecuteEvents.Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
                if (length > DragThreshold)
                {
                    EngineHost.Frame();
                    data.delta = start + delta - data.position;
                    data.position = start + delta;
                    if (dropOn != null)
                        MovePointer(dropOn(), data);
                    ExecuteEvents.Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
                }
            }
            if (data.dragging && dropOn != null)
                MovePointer(dropOn(), data);
            data.position = start + delta;
            data.delta = Vector2.zero;
            ExecuteEvents.Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
            // A click only when the pointer is released over the pressed object (not after a drop elsewhere).
            if (eligibleForClick && data.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(pointerOver))
                ExecuteEvents.Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
            // Before end drag, Unity sends IDropHandler up the hierarchy of the object under the
            // pointer when dragging; this stub sends no drop event.
            if (data.dragging)
                ExecuteEvents.Execute<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
            return true;
        }

        // A person can point only at what is shown and not behind a CanvasGroup that lets the
        // pointer through.
        private static bool IsHit(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
                return false;
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.blocksRaycasts)
                    return false;
            }
            return true;
        }

        private static PointerEventData NewPointerData(GameObject target)
        {
            PointerEventData data = new PointerEventData(current);
            data.button = PointerEventData.InputButton.Left;
            data.pointerEnter = pointerOver;
            if (target != null)
                data.position = target.transform.position;
            return data;
        }

        // Exit to the objects the pointer leaves (target and parents up to the common parent), enter
        // to those it comes over, as Unity's HandlePointerExitAndEnter.
        private static void MovePointer(GameObject target, PointerEventData data)
        {
            if (target != null && target == pointerOver)
                return;
            List<GameObject> chain = ExecuteEvents.Chain(target);
            foreach (GameObject left in hovered.ToArray())
            {
                if (chain.Contains(left))
                    continue;
                ExecuteEvents.Execute<IPointerExitHandler>(left, h => h.OnPointerExit(data));
                hovered.Remove(left);
            }
            pointerOver = target;
            data.pointerEnter = target;
            foreach (GameObject entered in chain)
            {
                if (hovered.Contains(entered))
                    continue;
                ExecuteEvents.Execute<IPointerEnterHandler>(entered, h => h.OnPointerEnter(data));
                hovered.Add(entered);
            }
        }
    }

    // The part of Unity's ExecuteEvents the delivery uses: a handler gets an event when it is an
    // enabled Behaviour on an active object (or a plain Component).
    internal static class ExecuteEvents
    {
        public static bool Execute<T>(GameObject target, Action<T> handle) where T : class, IEventSystemHandler
        {
            if (target == null)
                return false;
            List<T> handlers = Handlers<T>(target);
            // Unity catches each handler's exception, logs it and goes on with the other handlers;
            // here an exception leaves Execute and stops the delivery.
            foreach (T handler in handlers)
                handle(handler);
            return handlers.Count > 0;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, Action<T> handle) where T : class, IEventSystemHandler
        {
            foreach (GameObject go in Chain(root))
            {
                if (Execute(go, handle))
                    return go;
            }
            return null;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : class, IEventSystemHandler
        {
            foreach (GameObject go in Chain(root))
            {
                if (Handlers<T>(go).Count > 0)
                    return go;
            }
            return null;
        }

        // root and its parents, root first.
        public static List<GameObject> Chain(GameObject root)
        {
            List<GameObject> chain = new List<GameObject>();
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
                chain.Add(t.gameObject);
            return chain;
        }

        private static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            List<T> handlers = new List<T>();
            foreach (T handler in go.GetComponentsInChildren<T>(true))
            {
                Component component = (Component)(object)handler;
                Behaviour behaviour = component as Behaviour;
                if (component.gameObject == go && (behaviour == null || behaviour.isActiveAndEnabled))
                    handlers.Add(handler);
            }
            return handlers;
        }
    }
}
