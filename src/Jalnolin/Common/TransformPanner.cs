/*
 * Pans a RectTransform by dragging while either Alt key is held, keeping the grabbed point under
 * the pointer. OnBeginDrag records the start position and the click point in local space, and
 * OnDrag uses them while Alt is down. The position is reset to zero in Awake and whenever
 * ResetWorkspaceView is received.
 */
using Prime31.MessageKitLite;
using UnityEngine;
using UnityEngine.EventSystems;
using Jalnolin.Authoring.Ui;
using Jalnolin.Framework.Input;

namespace Jalnolin.Common
{
#pragma warning disable 1591
    [RequireComponent(typeof(RectTransform))]
    public class TransformPanner : MonoBehaviour, IDragHandler, IBeginDragHandler, IMessageReceiver
    {
        [SerializeField]
        private InputManager inputManager;

        [SerializeField]
        private ElementDragHandler elementDragHandler;

        private RectTransform rectTransform;
        private Vector3 localClickPosition;
        private Vector3 startPosition;
        private bool previousKeyState;
        
        public bool IsPanning
        {
            get { return inputManager.IsKeyDown(KeyCode.LeftAlt) || inputManager.IsKeyDown(KeyCode.RightAlt); }
        }

        void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            this.Observe(Events.ResetWorkspaceView);
            resetPosition();
        }

        void OnDestroy()
        {
            this.StopObserving(Events.ResetWorkspaceView);
        }

        void Update()
        {
            // Compares against the stored state so changeCursor runs only when Alt is pressed or
            // released, not every frame.
            if (previousKeyState != IsPanning)
            {
                changeCursor(IsPanning);
                previousKeyState = IsPanning;
            }
        }

        void resetPosition()
        {
            transform.localPosition = Vector3.zero;
        }

        private void changeCursor(bool state)
        {
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            startPosition = transform.position;
            // Recorded on every drag start, whether or not Alt is held, so a drag that begins
            // before Alt is pressed still has an offset.
            localClickPosition = eventData.GetLocalPointerPosition(rectTransform);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (inputManager.IsKeyDown(KeyCode.LeftAlt) || inputManager.IsKeyDown(KeyCode.RightAlt))
            {
                var worldPointerPosition = eventData.GetAbsolutePointerPosition();
                if (worldPointerPosition != Vector3.zero)
                {
                    transform.position = worldPointerPosition;
                    // Subtracting the click offset keeps the point first grabbed under the pointer
                    // instead of snapping the transform's origin to it.
                    transform.localPosition -= localClickPosition;

                    return;
                }
                // A zero pointer position is treated as unusable, and the transform goes back to
                // where the drag began.
                transform.position = startPosition;
            }
        }

        public void onMessageReceived(int messageType)
        {
            if (messageType == (int)Events.ResetWorkspaceView)
            {
                resetPosition();
            }
        }
    }
#pragma warning restore 1591
}
