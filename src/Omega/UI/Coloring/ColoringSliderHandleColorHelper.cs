/*
 * Sets the attached graphic to the template's slider handle color whenever a template is applied.
 */
namespace Omega.UI.Coloring
{
    public class ColoringSliderHandleColorHelper : ColoringHelper
    {
        public override void ApplyColorTemplate(ColorTemplate colorTemplate)
        {
            ApplyColor(colorTemplate.SliderHandleColor);
        }
    }
}
