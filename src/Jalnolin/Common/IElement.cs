using Jalnolin.Framework.Elements;
using UnityEngine;

namespace Jalnolin.Common
{
    /// <summary>
    /// Shared contract for element views in both editor and reader.
    /// </summary>
    public interface IElement
    {
        /// <summary>
        /// Sets the size.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        Vector2 Size { set; }

        /// <summary>
        /// Gets the graphic.
        /// </summary>
        /// <value>
        /// The graphic.
        /// </value>
        GameObject Graphic { get; }

        /// <summary>
        /// Serialized element data backing this view.
        /// </summary>
        Element Data { set; get; }

        /// <summary>
        /// Write-only; accepts untyped fallback data for the element.
        /// </summary>
        object DefaultData { set; }
    }
}
