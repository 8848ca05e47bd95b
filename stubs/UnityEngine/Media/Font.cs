// Stand-in for Unity's Font: a named font asset (from the host's settings or an AssetBundle); no
// glyphs are rendered.
namespace UnityEngine
{
    public sealed class Font : Object
    {
    }
}
