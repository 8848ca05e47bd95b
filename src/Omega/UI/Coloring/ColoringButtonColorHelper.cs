/*
 * Colors the attached graphic with the template's button color when a template is applied.
 */
namespace Omega.UI.Coloring
{
    public class ColoringButtonColorHelper : ColoringHelper
    {
        public override void ApplyColorTemplate(ColorTemplate colorTemplate)
        {
            ApplyColor(colorTemplate.ButtonColor);
        }
    }
}
