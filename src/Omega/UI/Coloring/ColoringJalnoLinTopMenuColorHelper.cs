/*
 * Accepts a color template but changes nothing when one is applied.
 */
using UnityEngine;

namespace Omega.UI.Coloring
{
    public class ColoringJalnoLinTopMenuColorHelper : ColoringHelper
    {
        public override void ApplyColorTemplate(ColorTemplate colorTemplate)
        {
        }
    }
}
