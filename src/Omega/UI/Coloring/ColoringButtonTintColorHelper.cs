/*
 * Gives a Button on the same object the template's tint ColorBlock, then colors its graphic with
 * the tint base color. Without a Button it only logs and changes nothing.
 */
using UnityEngine.UI;

namespace Omega.UI.Coloring
{
    public class ColoringButtonTintColorHelper : ColoringHelper
    {
        public override void ApplyColorTemplate(ColorTemplate colorTemplate)
        {
            Button button = GetComponent<Button>();

            if (button == null)
            {
                UnityEngine.Debug.Log("Button component is missing.");
                return;
            }

            button.colors = colorTemplate.ButtonColorBlock;

            ApplyColor(colorTemplate.ButtonTintBaseColor);
        }
    }
}
