/*
 * Sets the attached graphic to the template's placeholder font color whenever a template is
 * applied.
 */
namespace Omega.UI.Coloring
{
    public class ColoringPlaceholderFontColorHelper : ColoringHelper
    {
        public override void ApplyColorTemplate(ColorTemplate colorTemplate)
        {
            ApplyColor(colorTemplate.PlaceholderFontColor);
        }
    }
}
