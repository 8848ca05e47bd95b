/*
 * Sets the attached graphic to the template's toggle button selected color whenever a template is
 * applied.
 */
namespace Omega.UI.Coloring
{
    public class ColoringToggleButtonSelectedColorHelper : ColoringHelper
    {
        public override void ApplyColorTemplate(ColorTemplate colorTemplate)
        {
            ApplyColor(colorTemplate.ToggleButtonSelectedColor);
        }
    }
}
