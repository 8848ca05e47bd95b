/*
 * Abstract base for components that restyle their own UI from a UiStyleTemplate, with each
 * subclass supplying ApplyStyle.
 */
using UnityEngine;

namespace Omega.UI.Style
{
    public abstract class UiStyleHelper : MonoBehaviour
    {
        #region --Serialization-Fields--

        #endregion
        #region --De/Constructors--

        #endregion


        #region --Methods--
        public abstract void ApplyStyle(UiStyleTemplate template);
        #endregion

    }
}
