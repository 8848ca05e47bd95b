/*
 * Exposes the settings stored in a Configuration asset as static read-only properties, so any code
 * can read them without holding a reference to a component. The first Config component to run
 * Awake stores itself in a static field, and every getter reads through that field. All getters
 * except ApplicationMode also go through the assigned asset. A getter called before that Awake has
 * run throws a NullReferenceException, as does one that reaches an asset that was never assigned.
 * Ranged settings are split into separate Default, Min and Max getters over the asset's FloatRange
 * fields.
 */
using Jalnolin.Framework;
using TMPro;
using UnityEngine;

namespace Jalnolin.Common
{
    public class Config : MonoBehaviour
    {
        #region Private Members

        /// <summary>
        /// Set by the first Awake to run and never reset by this class; Unity's overloaded null
        /// check treats a destroyed component as null, so a Config that awakens after the first one
        /// was destroyed takes its place.
        /// </summary>
        private static Config instance;

        /// <summary>
        /// Asset assigned in the inspector that backs every getter below except ApplicationMode; if
        /// it is left empty, those getters throw when read.
        /// </summary>
        [SerializeField]
        private Configuration configuration;

        // Application mode
        [SerializeField]
        private ApplicationMode applicationMode;

        #endregion

        #region Public Getters

        /// <summary>
        /// Reads only the component's own field, so it depends on instance being set but not on the
        /// asset being assigned.
        /// </summary>
        public static ApplicationMode ApplicationMode { get { return instance.applicationMode; } }
        public static string Version { get { return instance.configuration.Version; } }
        public static string DefaultLoadingPromptText { get { return instance.configuration.DefaultLoadingPromptText; } }

        // Api
        public static string ApiHost { get { return instance.configuration.ApiHost; } }
        public static string ApiRocketHost { get { return instance.configuration.ApiRocketHost; } }
        public static string ApiClientId { get { return instance.configuration.ApiClientId; } }
        /// <summary>
        /// Both credential getters hand back the asset's serialized strings unchanged.
        /// </summary>
        public static string ApiClientSecret { get { return instance.configuration.ApiClientSecret; } }

        public static string AssetBundleHost { get { return instance.configuration.AssetBundleHost; } }

        public static string ColonyHost { get { return instance.configuration.ColonyHost; } }

        // Locale
        public static string DefaultLocale { get { return instance.configuration.DefaultLocale; } }

        /// <summary>
        /// Returns whatever the asset holds, and the asset's field starts out null, so this stays
        /// null unless a font is assigned in the asset.
        /// </summary>
        public static Font DefaultFont
        {
            get
            {
                return instance.configuration.DefaultFont;
            }
        }

        /// <summary>
        /// Like DefaultFont, this is null unless the asset has a sprite assigned.
        /// </summary>
        public static Sprite DefaultThumbnail
        {
            get
            {
                return instance.configuration.DefaultThumbnail;
            }
        }

        public static bool EnableAnalytics
        {
            get
            {
                return instance.configuration.EnableAnalytics;
            }
        }

        public static bool AutomaticalyLoadFirstEpisode
        {
            get
            {
                return instance.configuration.AutomaticalyLoadFirstEpisode;
            }
        }

        /// <summary>
        /// Passed through unchanged; nothing here checks for zero or negative values.
        /// </summary>
        public static float AutosaveFrequency
        {
            get
            {
                return instance.configuration.AutosaveFrequency;
            }
        }

        public static float TooltipDelay
        {
            get
            {
                return instance.configuration.TooltipDelay;
            }
        }

        public static float GrabPointSize
        {
            get
            {
                return instance.configuration.GrabPointSize;
            }
        }

        public static string BookFileExtension
        {
            get
            {
                return instance.configuration.BookFileExtension;
            }
        }

        /// <summary>
        /// The zoom getters pass the asset values through unchanged, and nothing here checks that
        /// InitialZoom lies below MaxZoomLevel.
        /// </summary>
        public static float InitialZoom
        {
            get { return instance.configuration.InitialZoom; }
        }

        public static float ZoomStep
        {
            get { return instance.configuration.ZoomStep; }
        }

        public static float ZoomStepModifier
        {
            get { return instance.configuration.ZoomStepModifier; }
        }

        public static float MaxZoomLevel
        {
            get { return instance.configuration.MaxZoomLevel; }
        }

        /// <summary>
        /// Multiplier required to convert a distance in millimeters to canvas units.
        /// </summary>
        public static float MmToAuthoringCanvasUnits
        {
            // With the asset default of 10, a distance of 20 mm becomes 200 canvas units.
            get { return instance.configuration.MmToAuthoringCanvasUnits; }
        }

        public static int DefaultBookPages
        {
            get
            {
                return instance.configuration.DefaultBookPages;
            }
        }

        public static string DefaultBookName
        {
            get
            {
                return instance.configuration.DefaultBookName;
            }
        }

        /// <summary>
        /// Framework.Float2 is the asset's own field type, and its default is 20 by 20.
        /// </summary>
        public static Framework.Float2 DefaultBookSize
        {
            get
            {
                return instance.configuration.DefaultBookSize;
            }
        }

        /// <summary>
        /// Returned as the asset holds it, with no copy made here.
        /// </summary>
        public static PageSettings DefaultPageSettings
        {
            get
            {
                return instance.configuration.DefaultPageSettings;
            }
        }

        public static float SpreadSpaceModifier
        {
            get { return instance.configuration.SpreadSpaceModifier; }
        }

        public static Vector2 DefaultImageSize
        {
            get { return instance.configuration.DefaultImageSize; }
        }

        // TEXT
        public static Vector2 DefaultTextSize { get { return instance.configuration.DefaultTextSize; } }
        public static string DefaultText { get { return instance.configuration.DefaultText; } }
        public static Color DefaultTextColor { get { return instance.configuration.DefaultTextColor; } }
        public static string DefaultFontName { get { return instance.configuration.DefaultFontName; } }
        /// <summary>
        /// The text getters below split each FloatRange into Default, Min and Max. With the asset
        /// defaults, a new text element gets size 50, and the limits are 5 to 500. Nothing here
        /// checks that Default lies between Min and Max.
        /// </summary>
        public static float DefaultFontSize { get { return instance.configuration.FontSize.Default; } }
        public static float FontSizeStep { get { return instance.configuration.FontSizeStep; } }
        public static TextAlignmentOptions DefaultTextAlignment { get { return instance.configuration.DefaultTextAlignment; } }

        public static float MinFontSize { get { return instance.configuration.FontSize.Min; } }
        public static float MaxFontSize { get { return instance.configuration.FontSize.Max; } }
        /// <summary>
        /// Returns the asset's array object itself, so a caller that writes into it changes the
        /// values that every later reader sees.
        /// </summary>
        public static float[] DropdownFontSizes { get { return instance.configuration.DropdownFontSizes; } }
        public static float DefaultCharacterSpacing { get { return instance.configuration.CharacterSpacing.Default; } }
        public static float MinCharacterSpacing { get { return instance.configuration.CharacterSpacing.Min; } }
        public static float MaxCharacterSpacing { get { return instance.configuration.CharacterSpacing.Max; } }
        public static float DefaultLineSpacing { get { return instance.configuration.LineSpacing.Default; } }
        public static float MinLineSpacing { get { return instance.configuration.LineSpacing.Min; } }
        public static float MaxLineSpacing { get { return instance.configuration.LineSpacing.Max; } }
        public static float DefaultFaceSoftness { get { return instance.configuration.FaceSoftness.Default; } }
        public static float MinFaceSoftness { get { return instance.configuration.FaceSoftness.Min; } }
        public static float MaxFaceSoftness { get { return instance.configuration.FaceSoftness.Max; } }

        public static Color DefaultOutlineColor { get { return instance.configuration.DefaultOutlineColor; } }
        public static float DefaultOutlineThickness { get { return instance.configuration.OutlineThickness.Default; } }
        public static float MinOutlineThickness { get { return instance.configuration.OutlineThickness.Min; } }
        public static float MaxOutlineThickness { get { return instance.configuration.OutlineThickness.Max; } }

        public static Color DefaultShadowColor { get { return instance.configuration.DefaultShadowColor; } }
        public static float DefaultShadowOffset { get { return instance.configuration.ShadowOffset.Default; } }
        public static float MinShadowOffset { get { return instance.configuration.ShadowOffset.Min; } }
        public static float MaxShadowOffset { get { return instance.configuration.ShadowOffset.Max; } }
        public static float DefaultShadowSoftness { get { return instance.configuration.ShadowSoftness.Default; } }
        public static float MinShadowSoftness { get { return instance.configuration.ShadowSoftness.Min; } }
        public static float MaxShadowSoftness { get { return instance.configuration.ShadowSoftness.Max; } }

        /// <summary>
        /// Returns the asset's list object, not a copy, so adding or removing entries through this
        /// getter changes the allowed set for every other caller.
        /// </summary>
        public static System.Collections.Generic.List<TextAlignmentOptions> AllowedTextAlignments
        {
            get
            {
                return instance.configuration.AllowedTextAlignments;
            }
        }

        public static float TextPreviewDuration
        {
            get
            {
                return instance.configuration.TextPreviewDuration;
            }
        }

        /// <summary>
        /// Asset default is 800.
        /// </summary>
        public static int TextEditorCharactersLimit
        {
            get
            {
                return instance.configuration.TextEditorCharactersLimit;
            }
        }

        public static int SpellCheckerLongestWord
        {
            get
            {
                return instance.configuration.SpellCheckerLongestWord;
            }
        }

        /// <summary>
        /// Returns the asset's array itself, so changes made through it are shared by every reader.
        /// </summary>
        public static LanguagePack[] Languages
        {
            get
            {
                return instance.configuration.Languages;
            }
        }

        /// <summary>
        /// Asset default is 10000.
        /// </summary>
        public static int LanguageDictionaryWordPacketSize
        {
            get
            {
                return instance.configuration.LanguageDictionaryWordPacketSize;
            }
        }

        public static string VersionFileName
        {
            get
            {
                return instance.configuration.VersionFileName;
            }
        }


        /// <summary>
        /// With the asset defaults, playback speed starts at 1.0 within 0.5 to 2.0.
        /// </summary>
        public static float DefaultVideoPlaybackSpeed { get { return instance.configuration.VideoPlaybackSpeed.Default; } }
        public static float MinVideoPlaybackSpeed { get { return instance.configuration.VideoPlaybackSpeed.Min; } }
        public static float MaxVideoPlaybackSpeed { get { return instance.configuration.VideoPlaybackSpeed.Max; } }

        /// <summary>
        /// Volume is kept on a 0 to 100 scale, and its default of 100 equals the maximum.
        /// </summary>
        public static float DefaultVideoVolume { get { return instance.configuration.VideoVolume.Default; } }
        public static float MinVideoVolume { get { return instance.configuration.VideoVolume.Min; } }
        public static float MaxVideoVolume { get { return instance.configuration.VideoVolume.Max; } }

        public static Vector2 DefaultVideoSize { get { return instance.configuration.DefaultVideoSize; } }
        public static Vector2 DefaultVideoResolution { get { return instance.configuration.DefaultVideoResolution; } }
        public static Color DefaultVideoElementColor { get { return instance.configuration.DefaultVideoElementColor; } }
        public static Texture DefaultVideoPlaceholderTexture { get { return instance.configuration.DefaultVideoPlaceholderTexture; } }

        public static float AnimationLineThickness { get { return instance.configuration.AnimationLineThickness; } }
        public static float DefaultAnimationKeyFrameDuration { get { return instance.configuration.DefaultAnimationKeyFrameDuration; } }

        /// <summary>
        /// The public name drops the asset field's m_ prefix, as do the four rocket getters.
        /// </summary>
        public static int BookDisplayLayer { get { return instance.configuration.m_BookDisplayLayer; } }
        public static float MmToPlayerDisplayUnits { get { return instance.configuration.MmToPlayerDisplayUnits; } }
        public static float PageRenderTextureQuality { get { return instance.configuration.PageRenderTextureQuality; } }
        public static int PageRenderTextureDepth { get { return instance.configuration.PageRenderTextureDepth; } }
        public static float MmToPlayerRenderingUnits { get { return instance.configuration.MmToPlayerRenderingUnits; } }
        public static float DisplayedSpreadYPositionOffset { get { return instance.configuration.DisplayedSpreadYPositionOffset; } }
        /// <summary>
        /// Passed through as raw numbers; the asset's inspector header for these two fields gives
        /// them as a and b of a linear function of screen ratio.
        /// </summary>
        public static float PlayerCameraFovAParam { get { return instance.configuration.PlayerCameraFovAParam; } }
        public static float PlayerCameraFovBParam { get { return instance.configuration.PlayerCameraFovBParam; } }

        /// <summary>
        /// The rocket getters read the asset's m_-prefixed fields directly.
        /// </summary>
        public static float RocketAcceleration { get { return instance.configuration.m_RocketAcceleration; } }
        public static float RocketMaxSpeed { get { return instance.configuration.m_RocketMaxSpeed; } }
        public static float RocketTimeBeforeLaunch { get { return instance.configuration.m_RocketTimeBeforeLaunch; } }
        public static float RocketCinematicDuration { get { return instance.configuration.m_RocketCinematicDuration; } }

        #endregion

        #region Unity Methods

        /// <summary>
        /// Unity does not guarantee the order of Awake calls across objects, so another component
        /// that reads Config in its own Awake may run before this one and throw.
        /// </summary>
        public void Awake()
        {
            if (instance != null)
            {
                // Destroy(this) removes only this duplicate component and leaves its GameObject in
                // place. The return keeps instance pointing at the first component.
                Destroy(this);
                return;
            }

            instance = this;
        }

        #endregion
    }
}
