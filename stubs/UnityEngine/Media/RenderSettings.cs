// Stand-in for Unity's RenderSettings: the scene's ambient, fog and skybox settings as plain
// values.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color ambientSkyColor { get; set; }

        public static Material skybox { get; set; }

        public static bool fog { get; set; }

        public static Color fogColor { get; set; }

        public static float fogDensity { get; set; }
    }
}
