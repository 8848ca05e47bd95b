/*
 * Keeps the four element toolbars in step with the selection. Selection messages store the element
 * and pass it to the page, text, image and video toolbars, and each toolbar decides whether to
 * show itself. A dummy selection passes isDummy as true, and RefreshToolbar re-sends the stored
 * element.
 */
using Jalnolin.Framework;
using Prime31.MessageKitLite;
using UnityEngine;

namespace Jalnolin.Authoring.Ui
{
    public class Toolbar : MonoBehaviour, IMessageReceiver<Element>, IMessageReceiver
    {
        [SerializeField] TextToolbar textOptions = null;
        [SerializeField] ImageToolbar imageOptions = null;
        [SerializeField] PageToolbar pageOptions = null;
        [SerializeField] VideoToolbar videoOptions = null;

        private Element selectedElement;

        public void Awake()
        {
            this.Observe(Events.RefreshToolbar);
            this.AddObserver(Events.ElementSelected, Events.DummyElementSelected);
        }

        public void OnDestroy()
        {
            this.StopObserving(Events.RefreshToolbar);
            this.RemoveObserver(Events.ElementSelected, Events.DummyElementSelected);
        }

        public void Start()
        {
            Init();
        }

        public void Init()
        {
            // Passing null clears the toolbars at start, before anything is selected.
            updateValues(null);
        }

        /// <summary>
        /// Each toolbar receives the same element and flag, in this fixed order.
        /// </summary>
        public void updateValues(Element newElement, bool isDummy = false)
        {
            pageOptions.UpdateValues(newElement, isDummy);
            textOptions.UpdateValues(newElement, isDummy);
            imageOptions.UpdateValues(newElement, isDummy);
            videoOptions.UpdateValues(newElement, isDummy);
        }

        public void onMessageReceived(int messageType, Element payload)
        {
            switch ((Events)messageType)
            {
                case Events.ElementSelected:
                    this.selectedElement = payload;
                    updateValues(payload);
                    break;
                case Events.DummyElementSelected:
                    this.selectedElement = payload;
                    updateValues(payload, true);
                    break;
            }

            if(messageType == (int) Events.ElementSelected)
            {
                this.selectedElement = payload;
                updateValues(payload);
            }
        }

        public void onMessageReceived(int messageType)
        {
            if(messageType == (int)Events.RefreshToolbar)
            {
                // Re-sends the last stored element, with isDummy left at its default of false.
                updateValues(this.selectedElement);
            }
        }
    }
}
