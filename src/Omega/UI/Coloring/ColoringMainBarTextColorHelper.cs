/*
 * Sets the attached graphic to the template's main bar text color whenever applied.
 */
namespace Omega.UI.Coloring
{
    public class ColoringMainBarTextColorHelper : ColoringHelper
    {
        public override void ApplyColorTemplate(ColorTemplate colorTemplate)
        {
            ApplyColor(colorTemplate.MainBarTextColor);
        }
    }
}
