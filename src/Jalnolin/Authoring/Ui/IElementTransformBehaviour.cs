using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalnolin.Authoring.Ui
{
    /// <summary>
    /// Changes element's behaviours that are use when element is being modified with handlebars.
    /// </summary>
    public interface IElementTransformBehaviour
    {
        /// <summary>
        /// Drag started event.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="dragEventData">The <see cref="GrabPoint.DragEventData" /> instance containing the event data.</param>
        void OnDragStarted(Element element, GrabPoint.DragEventData dragEventData);

        /// <summary>
        /// Mouse drag event.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="dragEventData">The <see cref="GrabPoint.DragEventData" /> instance containing the event data.</param>
        void OnMouseDrag(Element element, GrabPoint.DragEventData dragEventData);

        /// <summary>
        /// Drag ended event.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="dragEventData">The <see cref="GrabPoint.DragEventData" /> instance containing the event data.</param>
        void OnDragEnded(Element element, GrabPoint.DragEventData dragEventData);
    }
}
