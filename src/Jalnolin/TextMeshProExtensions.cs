/*
 * Copies the settings of a framework FontStyle onto a TextMeshProUGUI: size, color, style, a font
 * looked up by name in FontLibrary, alignment and spacing. The shadow (underlay), face softness
 * and outline values are written into the component's font material, and the graphic is then
 * marked dirty.
 */
using Jalnolin.Framework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin
{
    public static class TextMeshProExtensions
    {
        public static void UpdateTextStyle(this TextMeshProUGUI textMeshPro, Jalnolin.Framework.FontStyle style)
        {
            // A missing component or style only logs a warning and leaves the text as it was.
            if (textMeshPro == null)
            {
                Debug.LogWarning("TextMeshProUGUI is missing");
                return;
            }

            if (style == null)
            {
                Debug.LogWarning("Framework.FontStyle is missing");
                return;
            }

            textMeshPro.fontSize = style.FontSize;
            textMeshPro.color = style.Color;
            textMeshPro.fontStyle = style.Style;
            textMeshPro.font = FontLibrary.Instance[style.FontName];

            //UNDERLAY STYLE
            textMeshPro.fontMaterial.EnableKeyword(ShaderUtilities.Keyword_Underlay);
            // The underlay keyword is enabled just above for every style, so these shadow color,
            // offset and softness values are always used.
            textMeshPro.fontMaterial.SetColor(ShaderUtilities.ID_UnderlayColor, style.Shadow.Color);
            textMeshPro.fontMaterial.SetFloat(ShaderUtilities.ID_UnderlayOffsetX, style.Shadow.Offset.x);
            textMeshPro.fontMaterial.SetFloat(ShaderUtilities.ID_UnderlayOffsetY, style.Shadow.Offset.y);
            textMeshPro.fontMaterial.SetFloat(ShaderUtilities.ID_UnderlaySoftness, style.Shadow.Softness);

            textMeshPro.alignment = style.Alignment;
            textMeshPro.characterSpacing = style.CharacterSpacing;
            textMeshPro.lineSpacing = style.LineSpacing;
            textMeshPro.fontMaterial.SetFloat(ShaderUtilities.ID_OutlineSoftness, style.FaceSoftness);
            textMeshPro.fontMaterial.SetFloat(ShaderUtilities.ID_OutlineWidth, style.Outline.Thickness);
            textMeshPro.fontMaterial.SetColor(ShaderUtilities.ID_OutlineColor, style.Outline.Color);

            // SetAllDirty queues layout, vertex and material rebuilds so the new values show on
            // the next update.
            textMeshPro.SetAllDirty();
        }
    }
}
