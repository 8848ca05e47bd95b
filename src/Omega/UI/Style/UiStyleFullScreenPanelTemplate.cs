/*
 * Serializable inspector data describing how a full-screen panel looks. It holds sprites and
 * colors for the background, the two side panels, the title and the scrollbar, plus a nested
 * footer entry. UiStyleFullScreenPanelHelper reads each value through the read-only properties.
 * UiStyleContainerTemplate is a plain pair of background and font colors.
 */
using System;
using UnityEngine;

namespace Omega.UI.Style
{
    /// <summary>
    /// Used here for the right-panel footer, where the helper colors the footer image with
    /// backgroundColor and each active Text under it with fontColor.
    /// </summary>
    [Serializable]
    public class UiStyleContainerTemplate
    {
        #region --Serialization-Fields--
        [SerializeField]
        Color m_BackgroundColor;
        [SerializeField]
        Color m_FontColor;
        #endregion

        #region Serialized Getters
        public Color backgroundColor { get { return m_BackgroundColor; } }
        public Color fontColor { get { return m_FontColor; } }
        #endregion
    }

    [Serializable]
    public class UiStyleFullScreenPanelTemplate
    {
        #region --Serialization-Fields--
        [Header("Panels")]
        [SerializeField]
        Sprite m_BackgroundImage;
        [SerializeField]
        Color m_LeftPanelOverlayColor;
        [SerializeField]
        Color m_RightPanelColor;
        [SerializeField]
        Color m_TitleColor;

        /// <summary>
        /// These four values are applied only when the helper has the matching scrollbar Image
        /// assigned.
        /// </summary>
        [Header("Scrollbar")]
        [SerializeField]
        Sprite m_ScrollbarBackgroundSprite;
        [SerializeField]
        Sprite m_ScrollbarHandlerSprite;
        [SerializeField]
        Color m_ScrollbarBackgroundColor;
        [SerializeField]
        Color m_ScrollbarHandlerColor;

        [Header("Right Panel Footer")]
        [SerializeField]
        UiStyleContainerTemplate m_RightPanelFooter;
        #endregion

        #region Serialized Getters
        public Sprite backgroundImage { get { return m_BackgroundImage; } }

        public Color leftPanelOverlayColor { get { return m_LeftPanelOverlayColor; } }

        public Color rightPanelColor { get { return m_RightPanelColor; } }

        public Color titleColor { get { return m_TitleColor; } }
        public Sprite scrollbarBackgroundSprite
        {
            get
            {
                return m_ScrollbarBackgroundSprite;
            }
        }

        public Sprite scrollbarHandlerSprite
        {

            get
            {
                return m_ScrollbarHandlerSprite;
            }
        }

        public Color scrollbarBackgroundColor
        {
            get
            {
                return m_ScrollbarBackgroundColor;
            }
        }

        public Color scrollbarHandlerColor
        {
            get
            {
                return m_ScrollbarHandlerColor;
            }
        }

        public UiStyleContainerTemplate rightPanelFooter
        {
            get { return m_RightPanelFooter; }
        }
        #endregion

    }

}
