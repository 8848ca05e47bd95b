/*
 * Applies the full-screen panel part of a UiStyleTemplate to the Images and Text assigned in the
 * inspector. It sets the background sprite, the left overlay, right panel and title colors, and
 * optionally the scrollbar parts and the right-panel footer. The first four references are used
 * without checks and must be assigned. The scrollbar images and the footer may be left empty and
 * are then skipped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Omega.UI.Style
{
    public class UiStyleFullScreenPanelHelper : UiStyleHelper
    {
        #region --Serialization-Fields--
        [Header("Panels")]
        [SerializeField]
        Image m_BackgroundImage;
        [SerializeField]
        Image m_LeftPanelOverlayImage;
        [SerializeField]
        Image m_RightPanelImage;
        [SerializeField]
        Text m_TitleText;

        [Header("Scrollbar")]
        [SerializeField]
        Image m_ScrollbarBackgroundImage;
        [SerializeField]
        Image m_ScrollbarHandlerImage;

        [Header("Right Panel Footer")]
        [SerializeField]
        Image m_RightPanelFooterImage;
        #endregion
        #region --De/Constructors--

        #endregion

        #region --Events--
        #endregion

        #region --Methods--
        public override void ApplyStyle(UiStyleTemplate template)
        {
            m_BackgroundImage.sprite = template.fullScreenPanel.backgroundImage;

            m_LeftPanelOverlayImage.color = template.fullScreenPanel.leftPanelOverlayColor;

            m_RightPanelImage.color = template.fullScreenPanel.rightPanelColor;

            m_TitleText.color = template.fullScreenPanel.titleColor;

            // Sprite and color are set together, so each scrollbar image gets both template values
            // or neither.
            if(m_ScrollbarBackgroundImage != null)
            {
                m_ScrollbarBackgroundImage.sprite = template.fullScreenPanel.scrollbarBackgroundSprite;
                m_ScrollbarBackgroundImage.color = template.fullScreenPanel.scrollbarBackgroundColor;
            }

            if (m_ScrollbarHandlerImage != null)
            {
                m_ScrollbarHandlerImage.sprite = template.fullScreenPanel.scrollbarHandlerSprite;
                m_ScrollbarHandlerImage.color = template.fullScreenPanel.scrollbarHandlerColor;
            }

            if (m_RightPanelFooterImage != null)
            {
                m_RightPanelFooterImage.color = template.fullScreenPanel.rightPanelFooter.backgroundColor;

                // Only active Text components under the footer, including one on the footer object
                // itself, get the font color. Texts activated later keep their old color until the
                // style is applied again.
                Text[] footerTexts = m_RightPanelFooterImage.GetComponentsInChildren<Text>();
                foreach (Text text in footerTexts)
                {
                    text.color = template.fullScreenPanel.rightPanelFooter.fontColor;
                }
            }
        }
        #endregion
    }
}
