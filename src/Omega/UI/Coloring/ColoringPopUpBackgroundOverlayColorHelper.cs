/*
 * Sets the attached graphic to the template's pop-up background overlay color whenever a template
 * is applied.
 */
namespace Omega.UI.Coloring
{
    public class ColoringPopUpBackgroundOverlayColorHelper : ColoringHelper
    {
        public override void ApplyColorTemplate(ColorTemplate colorTemplate)
        {
            ApplyColor(colorTemplate.PopUpBackgroundOverlayColor);
        }
    }
}
