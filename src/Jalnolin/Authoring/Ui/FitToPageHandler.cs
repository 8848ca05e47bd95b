/*
 * Snaps the selected element to fill one page of the current spread. It moves the element to that
 * page's centre, sizes it to the book's page size, rounds its rotation to the nearest 90 degrees
 * and locks it. The book, page size and spread index arrive by message. On FitElementToPage the
 * handler posts move, resize and rotate events that carry the old values, posts a FitToPageAction
 * with all three, and refreshes the toolbar.
 */
namespace Jalnolin.Authoring.Ui
{
    using Actions;
    using Framework;
    using Prime31.MessageKitLite;
    using UnityEngine;

    /// <summary>
    /// Fits the selected element to the current page
    /// </summary>
    public class FitToPageHandler : MonoBehaviour,
        IMessageReceiver<Element>,
        IMessageReceiver<Book>,
        IMessageReceiver<int>,
        IMessageReceiver<Framework.Page.Types>
    {
        private Element selectedElement;
        private Book bookData;
        /// <summary>
        /// Unlike the deleter, this index is not reset when a book loads. It changes only on
        /// SpreadSelected.
        /// </summary>
        private int currentSpread;
        private float pageWidth;
        private float pageHeight;

        private void Awake()
        {
            this.AddObserver<Element>(Events.ElementSelected);
            this.AddObserver<Book>(Events.BookLoaded);
            this.AddObserver<int>(Events.SpreadSelected);
            this.AddObserver<Framework.Page.Types>(Events.FitElementToPage);
        }

        private void OnDestroy()
        {
            this.RemoveObserver<Element>(Events.ElementSelected);
            this.RemoveObserver<Book>(Events.BookLoaded);
            this.RemoveObserver<int>(Events.SpreadSelected);
            this.RemoveObserver<Framework.Page.Types>(Events.FitElementToPage);
        }

        private void fitToPage(Framework.Page.Types type)
        {
            // A single-page spread is centred on the origin, so the requested side is ignored.
            if (this.bookData.Spreads[this.currentSpread].Pages.Count == 1)
            {
                this.fitToPage(Vector2.zero);
                return;
            }

            if (type == Framework.Page.Types.Right)
            {
                // On a two-page spread the origin sits between the pages, so each page centre is
                // half a page width to one side. A width of 800 gives plus or minus 400. Types
                // other than Left and Right change nothing.
                var rightPos = new Vector2(this.pageWidth / 2f, 0);
                this.fitToPage(rightPos);
            }
            else if (type == Framework.Page.Types.Left)
            {
                var leftPos = new Vector2(this.pageWidth / -2f, 0);
                this.fitToPage(leftPos);
            }
        }

        private void fitToPage(Vector2 position)
        {
            // The original values are captured before any change, because the events and the
            // action all need them.
            var originalPosition = (Vector2) this.selectedElement.Position;
            var originalSize = (Vector2) this.selectedElement.Size;
            var originalRotation = this.selectedElement.Rotation;

            this.selectedElement.Position = position;
            this.selectedElement.Size = new Vector2(this.pageWidth, this.pageHeight);
            // For example, 100 becomes 90, 135 becomes 180, and -30 becomes 0.
            this.selectedElement.Rotation = this.quantize(originalRotation, 90f);
            // Locking stops ElementDragHandler from moving the fitted element.
            this.selectedElement.Data.IsLocked = true;

            this.Post(Events.MoveElement, this.selectedElement, (Vector3) originalPosition);
            this.Post(Events.ElementResized, this.selectedElement, originalSize);
            this.Post(Events.ElementRotated, this.selectedElement, originalRotation);
            this.PostAction(
                new FitToPageAction(this.selectedElement, originalPosition, originalSize, originalRotation));
            this.PostMessage(Events.RefreshToolbar);
        }

        private float quantize(float value, float step)
        {
            // An infinite step yields 0. A step within 0.0001 of zero returns the value unchanged,
            // which avoids dividing by it.
            if (float.IsInfinity(step))
            {
                return 0f;
            }

            if (step > -0.0001f & step < 0.0001f)
            {
                return value;
            }

            // Takes the multiple of step at or below the value and the next one up, then picks the
            // nearer. An exact midpoint rounds up. For 100 with a step of 90, the bounds are 90
            // and 180, p is about 0.11, and the result is 90.
            float lower = Mathf.FloorToInt(value / step) * step;
            float upper = lower + step;
            float p = Mathf.InverseLerp(lower, upper, value);
            return p < 0.5f ? lower : upper;
        }

        public void onMessageReceived(int messageType, Book payload)
        {
            switch (messageType)
            {
                case (int) Events.BookLoaded:
                    this.bookData = payload;
                    // Page width and height come straight from the book's Size.
                    this.pageWidth = this.bookData.Size.X;
                    this.pageHeight = this.bookData.Size.Y;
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

        public void onMessageReceived(int messageType, Framework.Page.Types payload)
        {
            switch (messageType)
            {
                case (int) Events.FitElementToPage:
                    this.fitToPage(payload);
                    break;
            }
        }
    }
}
