/*
 * Colors the attached graphic with the template's main bar color when applied.
 */
namespace Omega.UI.Coloring
{
    public class ColoringMainBarColorHelper : ColoringHelper
    {
        public override void ApplyColorTemplate(ColorTemplate colorTemplate)
        {
            ApplyColor(colorTemplate.MainBarColor);
        }
    }
}
