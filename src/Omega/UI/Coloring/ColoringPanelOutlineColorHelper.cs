/*
 * Sets the attached graphic to the template's panel outline color whenever a template is applied.
 */
namespace Omega.UI.Coloring
{
    public class ColoringPanelOutlineColorHelper : ColoringHelper
    {
        public override void ApplyColorTemplate(ColorTemplate colorTemplate)
        {
            ApplyColor(colorTemplate.PanelOutlineColor);
        }
    }
}
