/*
 * A ScriptableObject asset holding the palette read by the ColoringHelper subclasses. Each color
 * is set in the inspector, grouped under headers, and exposed through a read-only property. A
 * helper reads its property when the template is applied. The four button tint state colors are
 * not exposed one by one but combined into a ColorBlock for Unity UI buttons.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Omega.UI.Coloring
{
    /// <summary>
    /// Adds an entry to the editor's asset creation menu, and new assets start with the file name
    /// "Color Template".
    /// </summary>
    [CreateAssetMenu(fileName = "Color Template")]
    public class ColorTemplate : ScriptableObject
    {
        #region --Serialization-Fields--
        /// <summary>
        /// Each color under this header has its own helper: panel background, font and outline,
        /// slider background and handle, field outline, placeholder font and pop-up overlay.
        /// </summary>
        [Header("Stories New Style")]
        [SerializeField]
        Color panelBackgroundColor;
        [SerializeField]
        Color panelFontColor;
        [SerializeField]
        Color panelOutlineColor;
        [SerializeField]
        Color sliderBackgroundColor;
        [SerializeField]
        Color sliderHandleColor;
        [SerializeField]
        Color fieldOutlineColor;
        [SerializeField]
        Color placeholderFontColor;
        [SerializeField]
        Color popUpBackgroundOverlayColor;
        [Header("Toggle-Buttons")]
        [SerializeField]
        Color toggleButtonSelectedColor;

        /// <summary>
        /// mainBarColor and mainBarTextColor are read by the two main bar helpers.
        /// </summary>
        [Header("Old Style")]
        [SerializeField]
        Color mainBarColor;
        [SerializeField]
        Color mainBarTextColor;
        [SerializeField]
        Color mainBarTextOpenColor;
        [SerializeField]
        Color mainBarTextClosedColor;

        /// <summary>
        /// Read by ColoringButtonColorHelper and ColoringButtonTextColorHelper.
        /// </summary>
        [Header("Button")]
        [SerializeField]
        Color buttonColor;
        [SerializeField]
        Color buttonTextColor;

        [Header("Tint Button")]
        [SerializeField]
        Color buttonTintBaseColor;
        [SerializeField]
        Color buttonTintNormalColor;
        [SerializeField]
        Color buttonTintHighlightedColor;
        [SerializeField]
        Color buttonTintPressedColor;
        [SerializeField]
        Color buttonTintDisabledColor; 
        #endregion

        #region Serialized Getters
        public Color PanelBackgroundColor { get { return panelBackgroundColor; } }

        public Color PanelFontColor { get { return panelFontColor; } }

        public Color PanelOutlineColor { get { return panelOutlineColor; } }

        public Color SliderBackgroundColor { get { return sliderBackgroundColor; } }

        public Color SliderHandleColor { get { return sliderHandleColor; } }

        public Color FieldOutlineColor { get { return fieldOutlineColor; } }

        public Color PlaceholderFontColor { get { return placeholderFontColor; } }

        public Color PopUpBackgroundOverlayColor { get { return popUpBackgroundOverlayColor; } }

        public Color ToggleButtonSelectedColor { get { return toggleButtonSelectedColor; } }
        public Color MainBarColor { get { return mainBarColor; } }

        public Color MainBarTextColor { get { return mainBarTextColor; } }

        public Color MainBarTextOpenColor { get { return mainBarTextOpenColor; } }

        public Color MainBarTextClosedColor { get { return mainBarTextClosedColor; } }
        
        public Color ButtonColor { get { return buttonColor; } }

        public Color ButtonTextColor { get { return buttonTextColor; } }

        public Color ButtonTintBaseColor { get { return buttonTintBaseColor; } }

        /// <summary>
        /// A new ColorBlock is built on each read, so edits to the asset show up the next time a
        /// template is applied. A multiplier of 1 keeps the state colors as set, and changes
        /// between states fade over 0.1 seconds.
        /// </summary>
        public ColorBlock ButtonColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = buttonTintNormalColor,
                    highlightedColor = buttonTintHighlightedColor,
                    pressedColor = buttonTintPressedColor,
                    disabledColor = buttonTintDisabledColor,
                    colorMultiplier = 1.0f,
                    fadeDuration = .1f
                };
            }
        }
        #endregion
    }
}
