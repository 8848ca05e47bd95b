/*
 * Holds query-parameter names and an element id, plus extern bindings into the hosting web page.
 * These bindings let C# read element text, query values and the page URL, and open URLs.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace Jalnolin
{
  public static class WebglPlugin
  {
    public const string HTML_ELEMENT_NAME = "stories_copy_paste_text_area";
    public const string URI_ACCESS_TOKEN_PARAM_NAME = "token";
    public const string URI_REFRESH_TOKEN_PARAM_NAME = "refresh_token";
    public const string URL_PROJECT_ID_PARAM_NAME = "project_id";
    public const string URI_EPISODE_ID_PARAM_NAME = "episode_id";
    public const string URI_LANGUAGE_PARAM_NAME = "lang";
    public const string URI_PROJECT_ID_PARAM_NAME = "project_id";

    /// <summary>
    /// "__Internal" binds to functions linked into the WebGL build itself, so these calls need a
    /// WebGL player.
    /// </summary>
    [DllImport("__Internal")]
    public static extern string GetTextFromParentDocumentElement(string elementId);

    [DllImport("__Internal")]
    public static extern string GetParameterFromUri(string paramName);

    [DllImport("__Internal")]
    public static extern void OpenUrl(string url);

    [DllImport("__Internal")]
    public static extern string GetUrlFromPage();
  }
}
