// Stand-in for TextMeshPro's TMPro.TMP_Asset and TMP_FontAsset: a named font asset (the type of
// TMP_Text.font); no glyph atlas.
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_Asset : ScriptableObject
    {
    }

    public class TMP_FontAsset : TMP_Asset
    {
    }
}
