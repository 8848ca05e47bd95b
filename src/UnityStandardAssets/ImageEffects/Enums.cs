/*
 * Option enums for the image effects, each giving every member an explicit value starting at zero,
 * so stored integers keep their meaning whatever the declaration order.
 */
namespace UnityStandardAssets.ImageEffects
{
    public enum AAMode
    {
        FXAA2 = 0,
        FXAA3Console = 1,
        FXAA1PresetA = 2,
        FXAA1PresetB = 3,
        NFAA = 4,
        SSAA = 5,
        DLAA = 6,
    }
}
namespace UnityStandardAssets.ImageEffects
{
    public enum BloomScreenBlendMode
    {
        Screen = 0,
        Add = 1
    }
}
namespace UnityStandardAssets.ImageEffects
{
    /// <summary>
    /// Auto is zero, so it is the value of any unset field.
    /// </summary>
    public enum HDRBloomMode
    {
        Auto = 0,
        On = 1,
        Off = 2
    }
}
namespace UnityStandardAssets.ImageEffects
{
    public enum LensflareStyle34
    {
        Ghosting = 0,
        Anamorphic = 1,
        Combined = 2
    }
}
namespace UnityStandardAssets.ImageEffects
{
    public enum TweakMode34
    {
        Basic = 0,
        Complex = 1
    }
}
