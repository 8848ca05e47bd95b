/*
 * Widens the page separator when the workspace is zoomed out past a threshold and restores its
 * width otherwise. The width comes from the zoom size that WorkspaceZoomed messages carry.
 */
using UnityEngine;
using Prime31.MessageKitLite;

namespace Jalnolin.Authoring.Workspace {
    [RequireComponent(typeof(RectTransform))]
    public class PageSeparator : MonoBehaviour, IMessageReceiver<float> {
        private RectTransform rectTransform;
        private float originalWidth;
        [SerializeField] private float widthModifier = 1.5f;
        [SerializeField] private float zoomThreshold = 1300f;

        private void Awake() {
            rectTransform = this.GetComponent<RectTransform>();
            // The width from layout time is the base for both states, so repeated zoom messages
            // never compound.
            originalWidth = rectTransform.sizeDelta.x;
            this.AddObserver(Events.WorkspaceZoomed);
        }

        private void OnDestroy() {
            this.RemoveObserver(Events.WorkspaceZoomed);
        }

        private void resize(float newZoom) {
            float width = originalWidth;
            // The comparison is strict. With a base width of 4 and the default modifier, a zoom of
            // 1400 gives 6, while exactly 1300 keeps 4.
            if (newZoom > zoomThreshold) width = originalWidth * widthModifier;
            rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
        }

        public void onMessageReceived(int messageType, float payload) {
            if (messageType == (int)Events.WorkspaceZoomed) resize(payload);
        }
    }
}
