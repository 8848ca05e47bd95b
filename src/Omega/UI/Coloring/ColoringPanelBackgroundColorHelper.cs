/*
 * Sets the attached graphic to the template's panel background color whenever applied.
 */
namespace Omega.UI.Coloring
{
    public class ColoringPanelBackgroundColorHelper : ColoringHelper
    {
        public override void ApplyColorTemplate(ColorTemplate colorTemplate)
        {
            ApplyColor(colorTemplate.PanelBackgroundColor);
        }
    }
}
