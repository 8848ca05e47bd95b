/*
 * Styles a button from a UiStyleTemplate. It picks the template's Ok or Cancel entry according to
 * the type set in the inspector. It then copies that entry's sprite and color onto the Image on
 * this object and its text color onto the first Text below it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Omega.UI.Style
{
    public class UiStyleButtonHelper : UiStyleHelper
    {
        #region --Serialization-Fields--
        [SerializeField]
        ButtonType m_ButtonType;
        #endregion
        #region --De/Constructors--

        #endregion

        #region --Events--
        #endregion

        #region --Methods--
        public override void ApplyStyle(UiStyleTemplate template)
        {
            if(m_ButtonType == ButtonType.Ok)
            {
                ApplyButtonStyle(template.buttons.ok);
            }
            
            if(m_ButtonType == ButtonType.Cancel)
            {
                ApplyButtonStyle(template.buttons.cancel);
            }
        }

        void ApplyButtonStyle(UiStyleButtonTemplate template)
        {
            GetComponent<Image>().sprite = template.sprite;
            GetComponent<Image>().color = template.color;
            // GetComponentInChildren checks this object too, and only the first Text it finds is
            // recolored.
            GetComponentInChildren<Text>().color = template.textColor;
        }
        #endregion

        #region Support Classes
        public enum ButtonType
        {
            Ok,
            Cancel
        }
        #endregion


    }

}
