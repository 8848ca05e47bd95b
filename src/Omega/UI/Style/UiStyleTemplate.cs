/*
 * A ScriptableObject asset bundling the full-screen panel style and the Ok and Cancel button
 * styles, read by UiStyleHelper subclasses through two read-only properties.
 */
using UnityEngine;

namespace Omega.UI.Style
{
    [CreateAssetMenu(fileName = "Style Template")]
    public class UiStyleTemplate : ScriptableObject
    {
        #region --Serialization-Fields--
        [SerializeField]
        UiStyleFullScreenPanelTemplate m_FullScreenPanel;
        [SerializeField]
        UiStyleButtonsTempltate m_Buttons;

        #endregion
        #region Serialized Getters
        public UiStyleFullScreenPanelTemplate fullScreenPanel { get { return m_FullScreenPanel; } }
        public UiStyleButtonsTempltate buttons { get { return m_Buttons; } }
        #endregion


    }

}
