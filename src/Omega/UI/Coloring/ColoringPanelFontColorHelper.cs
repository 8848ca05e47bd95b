/*
 * Sets the attached graphic to the template's panel font color whenever a template is applied.
 */
namespace Omega.UI.Coloring
{
    public class ColoringPanelFontColorHelper : ColoringHelper
    {
        public override void ApplyColorTemplate(ColorTemplate colorTemplate)
        {
            ApplyColor(colorTemplate.PanelFontColor);
        }
    }
}
