/*
 * Singleton that takes the locale from a URI parameter, falling back to a default, and applies it
 * to the localisation library. For ja_JP it fetches a font from an asset bundle and posts it on
 * FontLoaded. Font returns the default font until one is stored.
 */
using UnityEngine;
using Jalnolin.Player.VR.Controller;
using Prime31.MessageKitLite;

namespace Jalnolin.Common
{
  /// <summary>
  /// WebGL URI locale interface
  /// 
  /// Singleton interface to allow link locales and setup from URI parameters.
  /// </summary>
  public class WebglUriSettings : MonoBehaviour
  {
    public static WebglUriSettings Instance = null;

    #region locale accessor

    private string locale = "en_US";
    private Font m_Font = null;

    public string Locale
    {
      set
      {
        locale = value;
      }

      get
      {
        return locale;
      }
    }

    public Font Font
    {
      get
      {
        return m_Font != null ? m_Font : Config.DefaultFont;
      }
    }

    #endregion

    void Awake()
    {
      // Only this component is removed, so the first instance stays registered.
      if (Instance != null)
      {
        // Only allow one interface.
        Destroy(this);
        return;
      }

      Instance = this;
    }

    static System.Action<bool> sx;

    // Use this for initialization
    void Start()
    {
      locale = WebglPlugin.GetParameterFromUri(WebglPlugin.URI_LANGUAGE_PARAM_NAME);
      if (string.IsNullOrEmpty(locale))
      {
        locale = Config.DefaultLocale;
      }

      // LoadingUIComplete is posted here and, for ja_JP, again when the bundle callback runs.
      SetLocale((x) =>
      {
        MessageKitLite.Post((int)Events.LoadingUIComplete);
      });
    }

    public void SetLocale(System.Action<bool> callback)
    {
      Debug.LogFormat("Set locale to {0}", locale);
      Mgl.I18n.SetLocale(locale);

      if (locale == "ja_JP")
      {
        Font bundleFont;

        MessageKitLite.Post((int)Events.LoadMemory);
        RestManager.GetAssetBundle("arialunibundle", (assetbundle) =>
        {
          bundleFont = assetbundle.LoadAsset<Font>("ARIALUNI");

          m_Font = bundleFont;
          MessageKitLite<Font>.Post((int)Events.FontLoaded, bundleFont);
          MessageKitLite.Post((int)Events.LoadingUIComplete);
          // Unload(false) frees the bundle but keeps the loaded Font usable.
          assetbundle.Unload(false);
        }, null);
      }
      else
      {
        m_Font = Config.DefaultFont;
      }

      SpellChecker.Spelling.Init(this, locale, loaded => { });
      // The callback always receives true, whatever the font load does.
      callback(true);
    }
  }
}

/// <summary>
/// Serializable so the event can be set up in the Inspector.
/// </summary>
[System.Serializable]
public class ColorChangedEvent : UnityEngine.Events.UnityEvent<Color>
{
}
