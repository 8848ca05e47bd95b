using System;
using UnityEngine;

namespace Jalnolin.Framework.Input
{
    /// <summary>
    /// Abstraction over pointer, scroll and keyboard input; callbacks receive screen-space
    /// positions.
    /// </summary>
    public interface IVirtualInput
    {
        /// <summary>
        /// Gets or sets the start threshold.
        /// </summary>
        /// <value>
        /// The start threshold.
        /// </value>
        float StartDragThreshold { set; }

        /// <summary>
        /// Gets or sets the tap threshold.
        /// </summary>
        /// <value>
        /// The tap threshold.
        /// </value>
        float TapThreshold { set; }

        /// <summary>
        /// Gets a value indicating whether this instance is dragging.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is dragging; otherwise, <c>false</c>.
        /// </value>
        bool IsDragging { get; }


        /// <summary>
        /// Gets a value indicating whether this instance is dragging right mouse.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is dragging right mouse; otherwise, <c>false</c>.
        /// </value>
        bool IsDraggingRightMouse { get; }

        /// <summary>
        /// Gets or sets the on click.
        /// </summary>
        /// <value>
        /// The on click.
        /// </value>
        Action<Vector2> OnClick { set; get; }

        /// <summary>
        /// Gets or sets the on click down.
        /// </summary>
        /// <value>
        /// The on click down.
        /// </value>
        Action<Vector2> OnMouseDown { set; get; }

        /// <summary>
        /// Gets or sets the on right click.
        /// </summary>
        /// <value>
        /// The on right click.
        /// </value>
        Action<Vector2> OnRightClick { set; get; }

        /// <summary>
        /// Gets or sets the on drag.
        /// </summary>
        /// <value>
        /// The on drag.
        /// </value>
        Action<Vector2> OnMouseDrag { set; get; }

        /// <summary>
        /// Gets or sets the on swipe.
        /// </summary>
        /// <value>
        /// The on swipe.
        /// </value>
        Action<Vector2> OnSwipe { set; get; }


        /// <summary>
        /// Gets or sets the on scrollw wheel.
        /// </summary>
        /// <value>
        /// The on scrollw wheel.
        /// </value>
        Action<float> OnScrollWheel { set; get; }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        void Update();

        /// <summary>
        /// Adds the observer.
        /// </summary>
        /// <param name="keyCode">The key code.</param>
        /// <param name="action">The action.</param>
        /// <param name="modifiers">The modifiers.</param>
        void AddObserver(KeyCode keyCode,
                         Action<KeyCode> action,
                         params KeyCode[] modifiers);

        /// <summary>
        /// Removes the observer.
        /// </summary>
        /// <param name="keyCode">The key code.</param>
        /// <param name="action">The action.</param>
        /// <param name="modifiers">The modifiers.</param>
        void RemoveObserver(KeyCode keyCode,
                            Action<KeyCode> action,
                            params KeyCode[] modifiers);

        /// <summary>
        /// Removes the observer.
        /// </summary>
        /// <param name="keyCode">The key code.</param>
        /// <param name="modifiers">The modifiers.</param>
        void RemoveObservers(KeyCode keyCode,
                             params KeyCode[] modifiers);

        /// <summary>
        /// Clears the observers.
        /// </summary>
        void ClearObservers();

        /// <summary>
        /// Determines whether key is down.
        /// </summary>
        /// <param name="keyCode">The key code.</param>
        /// <returns></returns>
        bool IsKeyDown(KeyCode keyCode);
    }
}
