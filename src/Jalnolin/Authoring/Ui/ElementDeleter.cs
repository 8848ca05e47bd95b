/*
 * Deletes a page element after a yes/no confirmation, removing it from whichever page of the
 * current spread holds it and then announcing the removal. The loaded book, the selected spread
 * index and the selected element all arrive through message observers, so a BookLoaded message
 * must come before any deletion. A bare DeleteElementRequest deletes the current selection. A
 * DeleteElementRequest that carries element data deletes that data instead, and a DeleteElement
 * message deletes its payload with no prompt.
 */
namespace Jalnolin.Authoring.Ui
{
    using Actions;
    using Framework;
    using Framework.Elements;
    using Prime31.MessageKitLite;
    using UnityEngine;

    public class ElementDeleter : MonoBehaviour,
        IMessageReceiver<Book>,
        IMessageReceiver<int>,
        IMessageReceiver<Element>,
        IMessageReceiver,
        IMessageReceiver<Framework.Elements.Element>
    {
        private Book bookData;
        private int currentSpread;
        private Element selectedElement;
        /// <summary>
        /// Element data named by a pending DeleteElementRequest. It takes precedence over the
        /// selection when the deletion runs.
        /// </summary>
        private Framework.Elements.Element elementData;

        public void Awake()
        {
            // The DeleteElementRequest id is registered here for the bare receiver and again
            // further down for the element-carrying receiver, so both forms of the request reach
            // this component.
            this.Observe(Events.DeleteElementRequest);
            this.AddObserver<Book>(Events.BookLoaded);
            this.AddObserver<int>(Events.SpreadSelected);
            this.AddObserver<Element>(Events.ElementSelected);
            this.AddObserver<Framework.Elements.Element>(Events.DeleteElementRequest, Events.DeleteElement);
        }

        private void OnDestroy()
        {
            this.StopObserving(Events.DeleteElementRequest);
            this.RemoveObserver<Book>(Events.BookLoaded);
            this.RemoveObserver<int>(Events.SpreadSelected);
            this.RemoveObserver<Element>(Events.ElementSelected);
            this.RemoveObserver<Framework.Elements.Element>(Events.DeleteElementRequest, Events.DeleteElement);
        }

        private void promptDelete()
        {
            // If there is neither a selection nor a requested element, there is nothing to delete,
            // and no dialog appears.
            if (selectedElement == null && elementData == null)
            {
                return;
            }

            // "No" forgets the element of a request, so a later prompt deletes the selection.
            this.ShowYesNoDialog(Extensions.T("prompt_delete_element"), () => { this.deleteElement(); }, () => { this.elementData = null; });
        }

        private void deleteElement(Framework.Elements.Element elementData = null)
        {
            // The element is resolved in this order: the explicit argument, then the pending
            // requested data, then the selected element's data. The last step needs a selection
            // whenever the first two are null.
            if (elementData == null)
            {
                elementData = this.elementData;
            }

            if (elementData == null)
            {
                elementData = this.selectedElement.Data;
            }

            var currentSpread = this.bookData.Spreads[this.currentSpread];
            Framework.Page page;

            // The left page is searched first. If it is missing or does not hold the data, the
            // right page is used.
            if (currentSpread.LeftPage != null && currentSpread.LeftPage.Elements.Contains(elementData))
            {
                page = currentSpread.LeftPage;
            }
            else
            {
                page = currentSpread.RightPage;
            }

            page.Elements.Remove(elementData);

            // The action and the ElementDeleted event both carry the page, so listeners learn
            // where the element lived after it has left the page's list.
            this.PostAction(new DeleteElementAction(page, elementData));
            this.Post(Events.ElementDeleted, page, elementData);

            Analytics.LogEvent(Analytics.Actions.DeleteElement);

            // If the deletion came from the selection, the selection is cleared by posting a null
            // ElementSelected. If it came from a request, only the pending request data is reset,
            // and the current selection stays.
            if (this.elementData == null)
            {
                this.Post(Events.ElementSelected, (Element) null);
            }
            else
            {
                this.elementData = null;
            }
        }

        public void onMessageReceived(int messageType, Book payload)
        {
            switch (messageType)
            {
                case (int) Events.BookLoaded:
                    this.bookData = payload;
                    // A newly loaded book always starts at its first spread.
                    this.currentSpread = 0;
                    break;
            }
        }

        public void onMessageReceived(int messageType, int payload)
        {
            switch (messageType)
            {
                case (int) Events.SpreadSelected:
                    this.currentSpread = payload;
                    break;
            }
        }

        public void onMessageReceived(int messageType, Element payload)
        {
            switch (messageType)
            {
                case (int) Events.ElementSelected:
                    this.selectedElement = payload;
                    break;
            }
        }

        public void onMessageReceived(int messageType)
        {
            switch (messageType)
            {
                case (int) Events.DeleteElementRequest:
                    this.promptDelete();
                    break;
            }
        }

        public void onMessageReceived(int messageType, Framework.Elements.Element payload)
        {
            switch ((Events) messageType)
            {
                case Events.DeleteElementRequest:
                    this.elementData = payload;
                    this.promptDelete();
                    break;
                    
                case Events.DeleteElement:
                    this.deleteElement(payload);
                    break;
            }
        }
    }
}
