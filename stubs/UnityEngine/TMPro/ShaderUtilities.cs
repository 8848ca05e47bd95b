// Stand-in for TextMeshPro's TMPro.ShaderUtilities: the shader property ids the code reads and
// writes on a text's material (distinct ints; Material keeps values by id) and the underlay
// keyword.
namespace TMPro
{
    public static class ShaderUtilities
    {
        public static int ID_OutlineColor = 1;
        public static int ID_OutlineWidth = 2;
        public static int ID_OutlineSoftness = 3;
        public static int ID_UnderlayColor = 4;
        public static int ID_UnderlayOffsetX = 5;
        public static int ID_UnderlayOffsetY = 6;
        public static int ID_UnderlaySoftness = 7;

        public static string Keyword_Underlay = "UNDERLAY_ON";
    }
}
