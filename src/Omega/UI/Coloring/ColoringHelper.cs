/*
 * Base component that recolors one UI graphic from a ColorTemplate. Subclasses pick a color in
 * ApplyColorTemplate and pass it to ApplyColor.
 */
using UnityEngine;

namespace Omega.UI.Coloring
{
    public class ColoringHelper : MonoBehaviour
    {
        #region --Serialization-Fields--
        [SerializeField]
        private UnityEngine.UI.MaskableGraphic graphic;
        #endregion

        #region --De/Constructors--

        #endregion

        #region --Callbacks--

        #endregion

        #region --Events--

        #endregion

        #region --Methods--
        protected void ApplyColor(Color color)
        {
            // A graphic found on this object is kept in the field, so later calls skip the lookup.
            // If none is found, a warning is logged and no color is set.
            if (graphic == null)
            {
                graphic = GetComponent<UnityEngine.UI.MaskableGraphic>();
            }

            if (graphic == null)
            {
                Debug.LogWarningFormat("Object {0} has no MaskableGraphic component", name);
                return;
            }

            graphic.color = color;
        }

        public virtual void ApplyColorTemplate(ColorTemplate colorTemplate) { }
        #endregion

        #region --Coroutines--

        #endregion
    }
}
