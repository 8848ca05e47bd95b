/*
 * Sets the attached graphic to the template's button text color whenever a template is applied.
 */
namespace Omega.UI.Coloring
{
    public class ColoringButtonTextColorHelper : ColoringHelper
    {
        public override void ApplyColorTemplate(ColorTemplate colorTemplate)
        {
            ApplyColor(colorTemplate.ButtonTextColor);
        }
    }
}
