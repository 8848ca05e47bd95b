/*
 * Sets the attached graphic to the template's slider background color whenever a template is
 * applied.
 */
namespace Omega.UI.Coloring
{
    public class ColoringSliderBackgroundColorHelper : ColoringHelper
    {
        public override void ApplyColorTemplate(ColorTemplate colorTemplate)
        {
            ApplyColor(colorTemplate.SliderBackgroundColor);
        }
    }
}
