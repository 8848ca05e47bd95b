/*
 * Serializable inspector data for button styles. UiStyleButtonsTempltate pairs an Ok and a Cancel
 * UiStyleButtonTemplate. Each entry stores a sprite, a background color and a text color, which
 * UiStyleButtonHelper reads.
 */
using System;
using UnityEngine;

namespace Omega.UI.Style
{
    [Serializable]
    public class UiStyleButtonsTempltate
    {
        [Header("Buttons")]
        [SerializeField]
        UiStyleButtonTemplate m_OK;
        [SerializeField]
        UiStyleButtonTemplate m_Cancel;

        public UiStyleButtonTemplate ok
        {
            get { return m_OK; }
        }

        public UiStyleButtonTemplate cancel
        {
            get { return m_Cancel; }
        }
    }

    [Serializable]
    public class UiStyleButtonTemplate
    {
        #region --Serialization-Fields--
        /// <summary>
        /// This header shows above both the Ok and the Cancel entries, since both use this class.
        /// </summary>
        [Header("Ok Button")]
        [SerializeField]
        Sprite m_Sprite;
        [SerializeField]
        Color m_Color;
        [SerializeField]
        Color m_TextColor;
        #endregion

        #region Serialized Getters
        public Sprite sprite { get { return m_Sprite; } }

        public Color color { get { return m_Color; } }

        public Color textColor { get { return m_TextColor; } }
        #endregion
    }

}
