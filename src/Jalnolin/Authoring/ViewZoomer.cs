/*
 * Zooms the workspace camera with the scroll wheel while the pointer is over this object. zoom
 * does not change the camera itself. It posts WorkspaceZoomed with the new orthographic size, and
 * this object's own receiver applies it through resetZoom, along with other listeners.
 * ResetWorkspaceView restores Config.InitialZoom.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Prime31.MessageKitLite;
using Jalnolin.Common;
using Jalnolin.Framework.Input;
using UnityInput = UnityEngine.Input;

namespace Jalnolin.Authoring {
    public class ViewZoomer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IMessageReceiver, IMessageReceiver<float> {
        [SerializeField] private InputManager inputManager;
        [SerializeField] private Camera camera;

        private bool isHovered = false;
        private float oldSize;

        private void Awake() {
            this.Observe(Events.ResetWorkspaceView);
            this.AddObserver(Events.WorkspaceZoomed);
            resetZoom();
        }

        private void Start() {
            // Scroll input is ignored unless OnPointerEnter has marked this object as hovered.
            inputManager.OnScrollWheel += zoom;
        }

        private void OnDestroy() {
            this.StopObserving(Events.ResetWorkspaceView);
            this.RemoveObserver(Events.WorkspaceZoomed);
        }

        private void zoom(float diff) {
            if (!isHovered) return;
            // The scroll amount times ZoomStep gives the size change. Holding either Shift divides
            // it by ZoomStepModifier. For example, with a step of 2 and a modifier of 4, one notch
            // changes the size by 2, or by 0.5 with Shift.
            float oldZoom = diff * Config.ZoomStep;
            if (inputManager.IsKeyDown(KeyCode.LeftShift) || inputManager.IsKeyDown(KeyCode.RightShift))
                oldZoom = oldZoom / Config.ZoomStepModifier;
            // The change is subtracted, so a positive scroll shrinks the orthographic size and
            // zooms in. The result stays within 1 and MaxZoomLevel. For example, size 5 with a
            // change of 2 becomes 3.
            float newSize = Mathf.Clamp(camera.orthographicSize - oldZoom, 1, Config.MaxZoomLevel);
            // Compared against the last applied size, so scrolling past a clamp limit posts
            // nothing.
            if (newSize != oldSize) this.Post(Events.WorkspaceZoomed, newSize);
        }

        private void resetZoom(float? zoom = null) {
            camera.orthographicSize = zoom == null ? Config.InitialZoom : zoom.Value;
            // Records the applied size for the change check in zoom.
            oldSize = camera.orthographicSize;
        }

        public void OnPointerEnter(PointerEventData eventData) {
            isHovered = true;
        }

        public void OnPointerExit(PointerEventData eventData) {
            isHovered = false;
        }

        public void onMessageReceived(int messageType) {
            if (messageType == (int)Events.ResetWorkspaceView) resetZoom();
        }
        public void onMessageReceived(int messageType, float payload) {
            if (messageType == (int)Events.WorkspaceZoomed) resetZoom(payload);
        }
    }
}
