/*
 * Sets the attached graphic to the template's field outline color whenever a template is applied.
 */
namespace Omega.UI.Coloring
{
    public class ColoringFieldOutlineColorHelper : ColoringHelper
    {
        public override void ApplyColorTemplate(ColorTemplate colorTemplate)
        {
            ApplyColor(colorTemplate.FieldOutlineColor);
        }
    }
}
