// Stand-in for Unity's BaseEventData, PointerEventData (with PointerEventData.InputButton) and
// RaycastResult: the data EventSystem hands to the event handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public GameObject pointerEnter { get; set; }

        public GameObject pointerPress { get; set; }

        public GameObject pointerDrag { get; set; }

        // Screen position. The host's pointer starts on the world position of the object it
        // points at, as on a screen-space overlay canvas.
        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public int clickCount { get; set; }

        public bool dragging { get; set; }

        public InputButton button { get; set; }

        // The UI is a screen-space overlay canvas: no camera.
        public Camera pressEventCamera { get { return null; } }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
