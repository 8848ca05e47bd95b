/*
 * Holds project-wide settings as a ScriptableObject asset of public serialized fields, grouped
 * under inspector headers for general, analytics, authoring, animation, image, text, video and
 * player values. The inline initializers are the values a newly created asset starts with; after
 * that, the values saved in the asset are what Config's static getters return. Ranged values use
 * FloatRange with Default, Min and Max. A small serializable IntSize struct, in the global
 * namespace, closes the file.
 */
using System.Collections.Generic;
using Jalnolin.Framework;
using TMPro;
using UnityEngine;

namespace Jalnolin.Common
{
    public class Configuration : ScriptableObject
    {
        #region General

        [Header("Versioning")]
        public string Version;

        /// <summary>
        /// Stored without a leading dot.
        /// </summary>
        public string BookFileExtension = "book";

        public string DefaultLoadingPromptText = "loading_prompt";

        public string ApiHost = "http://stories.v2.platform.example/";
        public string ColonyHost = "http://colony.hub.example/";
        public string ApiRocketHost = "http://colony.hub.example/api/ObjectTypeApi/";
        public string AssetBundleHost = "http://hub.example/authoring_tool/demo/";

        /// <summary>
        /// Plain serialized strings, read through Config.ApiClientId and Config.ApiClientSecret.
        /// </summary>
        public string ApiClientId = "YOUR_API_CLIENT_ID";
        public string ApiClientSecret = "YOUR_API_CLIENT_SECRET";

        /// <summary>
        /// Both start out null and must be assigned in the asset for Config.DefaultFont and
        /// Config.DefaultThumbnail to return anything.
        /// </summary>
        public Font DefaultFont = null;
        public Sprite DefaultThumbnail = null;

        #endregion

        #region Analytics

        [Header("Analytics")]
        public bool EnableAnalytics = true;

        #endregion

        #region Authoring

        [Header("Authoring")]
        public bool AutomaticalyLoadFirstEpisode = true;
        public float TooltipDelay = 0.5f;
        /// <summary>
        /// Read through Config.AutosaveFrequency; the unit is not set here.
        /// </summary>
        public float AutosaveFrequency = 5f;

        public float GrabPointSize = 10;

        /// <summary>
        /// Multiplier required to convert a distance in millimeters to canvas units.
        /// </summary>
        public float MmToAuthoringCanvasUnits = 10f;

        public float InitialZoom = 730f;
        public float ZoomStep = 100f;
        public float ZoomStepModifier = 10f;
        public float MaxZoomLevel = 1501;

        public int DefaultBookPages = 4;
        public string DefaultBookName = "New Book";
        /// <summary>
        /// New books default to 20 by 20.
        /// </summary>
        public Float2 DefaultBookSize = new Float2(20, 20);
        public float SpreadSpaceModifier = 4;
        /// <summary>
        /// The default page has a white tint with no background image and no font.
        /// </summary>
        public PageSettings DefaultPageSettings = new PageSettings
        {
            Background = new BackgroundSettings
            {
                Image = null,
                Tint = Color.white
            },
            Font = null
        };

        #endregion

        #region Animation

        [Header("Animation")]
        public float AnimationLineThickness = 10f;
        /// <summary>
        /// Has no initializer, so a newly created asset starts with 0 until the value is set in the
        /// inspector.
        /// </summary>
        public float DefaultAnimationKeyFrameDuration;

        #endregion

        #region Image

        [Header("Image")]
        public Vector2 DefaultImageSize = new Vector2(300, 300);

        #endregion

        #region Text

        [Header("Text")]

        public Vector2 DefaultTextSize = new Vector2(250, 150);
        public string DefaultText = "New Text";
        public Color DefaultTextColor = Color.black;
        public string DefaultFontName = "Arial";

        /// <summary>
        /// None of the FloatRange fields enforce Min &lt;= Default &lt;= Max; the initial values
        /// below all satisfy it.
        /// </summary>
        public FloatRange FontSize = new FloatRange { Default = 50, Min = 5, Max = 500 };
        public float FontSizeStep = 5.0f;
        /// <summary>
        /// Has no initializer, so its contents come entirely from the asset data.
        /// </summary>
        public float[] DropdownFontSizes;

        public FloatRange CharacterSpacing = new FloatRange { Default = 0, Min = 0, Max = 50 };
        public FloatRange LineSpacing = new FloatRange { Default = 0, Min = 0, Max = 20 };
        public FloatRange FaceSoftness = new FloatRange { Default = 0, Min = 0, Max = 1 };

        public Color DefaultOutlineColor = Color.red;
        public FloatRange OutlineThickness = new FloatRange { Default = 0, Min = 0, Max = 1 };

        public Color DefaultShadowColor = Color.gray;
        /// <summary>
        /// The only text range that goes below zero, spanning -1 to 1 around a default of 0.
        /// </summary>
        public FloatRange ShadowOffset = new FloatRange { Default = 0, Min = -1, Max = 1 };
        public FloatRange ShadowSoftness = new FloatRange { Default = 0, Min = 0, Max = 1 };

        public TextAlignmentOptions DefaultTextAlignment = TextAlignmentOptions.TopLeft;
        /// <summary>
        /// Twelve entries, covering left, centre, right and justified alignment for each of the
        /// top, middle and bottom rows. The DefaultTextAlignment of TopLeft is among them.
        /// </summary>
        public List<TextAlignmentOptions> AllowedTextAlignments = new List<TextAlignmentOptions>
        {
            TextAlignmentOptions.TopLeft,
            TextAlignmentOptions.Top,
            TextAlignmentOptions.TopRight,
            TextAlignmentOptions.TopJustified,
            TextAlignmentOptions.Left,
            TextAlignmentOptions.Center,
            TextAlignmentOptions.Right,
            TextAlignmentOptions.Justified,
            TextAlignmentOptions.BottomLeft,
            TextAlignmentOptions.Bottom,
            TextAlignmentOptions.BottomRight,
            TextAlignmentOptions.BottomJustified,
        };

        public float TextPreviewDuration = 0.5f;

        public int TextEditorCharactersLimit = 800;
        /// <summary>
        /// Read through Config.SpellCheckerLongestWord.
        /// </summary>
        public int SpellCheckerLongestWord = 62; // https://en.wikipedia.org/wiki/Longest_word_in_English

        public LanguagePack[] Languages;
        public string DefaultLocale = "en-US";

        /// <summary>
        /// Read through Config.LanguageDictionaryWordPacketSize.
        /// </summary>
        public int LanguageDictionaryWordPacketSize = 10000;

        public string VersionFileName = "version.txt";

        #endregion

        #region Video

        [Header("Video")]
        public FloatRange VideoPlaybackSpeed = new FloatRange { Default = 1.0f, Min = 0.5f, Max = 2.0f };
        /// <summary>
        /// Uses a 0 to 100 scale rather than 0 to 1, and new elements start at full volume.
        /// </summary>
        public FloatRange VideoVolume = new FloatRange { Default = 100.0f, Min = 0.0f, Max = 100.0f };

        public Vector2 DefaultVideoSize = new Vector2(300, 300);
        public Vector2 DefaultVideoResolution = new Vector2(240, 240);

        public Color DefaultVideoElementColor = Color.black;

        public Texture DefaultVideoPlaceholderTexture;

        /// <summary>
        /// These three video flags have no matching getter on Config.
        /// </summary>
        public bool AutoplayVideo = false;
        public bool LoopVideo = false;
        public bool MuteVideo = false;

        #endregion

        #region Player

        [Header("Player")]
        public int m_BookDisplayLayer = 9;
        public float MmToPlayerDisplayUnits = 10f;

        /// <summary>
        /// Range only limits the inspector slider to 0.1 to 1; a value assigned from code is not
        /// clamped.
        /// </summary>
        [Range(0.1f, 1.0f)]
        public float PageRenderTextureQuality = 1;
        public int PageRenderTextureDepth = 24;
        public float MmToPlayerRenderingUnits = 10f;
        public float DisplayedSpreadYPositionOffset = 0.05f;

        /// <summary>
        /// Per this header, with the defaults a screen ratio of 1.5 gives 115 + (-40 × 1.5) = 55.
        /// </summary>
        [Header("Player Camera Fov, y = a + b*x , x := screen ratio")]
        public float PlayerCameraFovAParam = 115f;
        public float PlayerCameraFovBParam = -40f;

        /// <summary>
        /// Exposed by Config without the m_ prefix.
        /// </summary>
        [Header("Rocket")]
        public float m_RocketAcceleration = 5;
        public float m_RocketMaxSpeed = 10;
        public float m_RocketTimeBeforeLaunch = 2;
        public float m_RocketCinematicDuration = 5;

        #endregion
    }
}

/// <summary>
/// Serializable so Unity can store it inside assets and components. It is declared outside the
/// Jalnolin.Common namespace.
/// </summary>
[System.Serializable]
public struct IntSize
{
    public int Width;
    public int Height;

    /// <summary>
    /// Sets both fields directly from the arguments, without checking for negative or zero sizes.
    /// </summary>
    public IntSize(int width, int height)
    {
        this.Width = width;
        this.Height = height;
    }
}
