using System;
using System.Collections.Generic;
using Jalnolin.Framework.Elements;
using AuthoringUi = Jalnolin.Authoring.Ui;
using PlayerRendering = Jalnolin.Player.Rendering;

namespace Jalnolin {
    /// <summary>
    /// Maps each element type to the matching type in the player and in the workspace. An element
    /// type with no entry has no mapping.
    /// </summary>
    public static class ClassMapper {
        /// <summary>Represents a dictionary with keys being an element and values being the actual prefab to use for this element in the player.</summary>
        public static readonly Dictionary<Type, Type> PlayerRenderingMap = new Dictionary<Type, Type>() {
            { typeof(Image), typeof(PlayerRendering.Image) },
            { typeof(Text), typeof(PlayerRendering.Text) },
            { typeof(Video), typeof(PlayerRendering.Video) },
        };

        /// <summary>Represents a dictionary with keys being an element and values being the actual prefab to use for this element in the workspace.</summary>
        public static readonly Dictionary<Type, Type> AuthoringUiMap = new Dictionary<Type, Type>() {
            { typeof(Image), typeof(AuthoringUi.Image) },
            { typeof(Text), typeof(AuthoringUi.Text) },
            { typeof(Video), typeof(AuthoringUi.Video) },
        };
    }
}
