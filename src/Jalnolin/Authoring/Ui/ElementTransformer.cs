/*
 * Shows a grab-point container over the selected element and routes its drag events to either the
 * rotator or the resizer. Rotation is chosen while either Control key is held. Start creates the
 * container and wires its three drag events. Update picks the handler every frame, switches the
 * container's handle mode, and copies the element's position, size and pivot onto the container.
 * Selection comes from both ElementSelected and DummyElementSelected, and a null selection hides
 * the container.
 */
namespace Jalnolin.Authoring.Ui
{
    using Framework;
    using Framework.Input;
    using Prime31.MessageKitLite;
    using UnityEngine;

    /// <summary>
    /// Handles transforming selected elements
    /// </summary>
    public class ElementTransformer : MonoBehaviour, IMessageReceiver<Element>
    {
        [SerializeField] private InputManager inputManager;
        [SerializeField] private GameObject grabPointContainerPrefab;
        [SerializeField] private Transform grabPointContainer;
        
        private IElementTransformBehaviour rotator;
        private IElementTransformBehaviour resizer;
        private IElementTransformBehaviour currentHandler;
        private Element selectedElement;
        private GrabPointContainer containerInstance;
        private bool isRotating;

        public void Awake()
        {
            this.AddObserver<Element>(Events.ElementSelected, Events.DummyElementSelected);
        }

        public void OnDestroy()
        {
            this.RemoveObserver<Element>(Events.ElementSelected, Events.DummyElementSelected);
        }

        public void Start()
        {
            // Wires the handles on an instance of the prefab under the container transform; it
            // stays hidden until something is selected.
            var container = Instantiate(this.grabPointContainerPrefab, this.grabPointContainer).GetComponent<GrabPointContainer>();
            // As the last sibling, the handles draw above the other children of the parent
            // transform.
            container.transform.SetAsLastSibling();
            container.gameObject.SetActive(false);

            container.OnDragStarted += this.onDragStarted;
            container.OnMouseDragged += this.onMouseDrag;
            container.OnDragEnded += this.onDragEnded;

            this.containerInstance = container;

            this.rotator = new ElementRotator(container);
            this.resizer = new ElementResizer(container);
        }

        public void Update()
        {
            // Re-read every frame, so the handler used by the next drag callback follows the
            // current Control key state.
            this.isRotating = this.inputManager.IsKeyDown(KeyCode.LeftControl) ||
                              this.inputManager.IsKeyDown(KeyCode.RightControl);

            this.containerInstance.IsRotateHandle = this.isRotating;
            // Drag callbacks go through currentHandler, which is first set here. Update therefore
            // has to run before any drag reaches the container.
            this.currentHandler = this.isRotating ? this.rotator : this.resizer;

            if (this.selectedElement != null)
            {
                var size = this.selectedElement.RectTransform.sizeDelta;

                this.containerInstance.transform.position = this.selectedElement.transform.position;
                this.containerInstance.RectTransform.sizeDelta = size;
                ((RectTransform) this.containerInstance.transform).pivot = this.selectedElement.RectTransform.pivot;
            }
        }

        private void selectElement(Element element)
        {
            this.selectedElement = element;

            // A selection can arrive before Start creates the container. In that case only the
            // field is stored, and the container stays hidden until the next selection message.
            if (this.containerInstance != null)
            {
                this.containerInstance.gameObject.SetActive(element != null);
            }
        }

        private void onDragStarted(GrabPoint.DragEventData dragEventData)
        {
            // The container is visible only while something is selected, so drags reach the
            // handler together with a selected element.
            this.currentHandler.OnDragStarted(this.selectedElement, dragEventData);
        }

        private void onMouseDrag(GrabPoint.DragEventData dragEventData)
        {
            this.currentHandler.OnMouseDrag(this.selectedElement, dragEventData);
        }

        private void onDragEnded(GrabPoint.DragEventData dragEventData)
        {
            this.currentHandler.OnDragEnded(this.selectedElement, dragEventData);
        }

        /// <summary>
        /// Receives messages and performs behaviours based on message type
        /// </summary>
        public void onMessageReceived(int messageType, Element payload)
        {
            switch ((Events) messageType)
            {
                case Events.ElementSelected:
                case Events.DummyElementSelected:
                    this.selectElement(payload);
                    break;
            }
        }
    }
}
