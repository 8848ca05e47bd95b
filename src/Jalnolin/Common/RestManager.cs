/*
 * Wraps the game's HTTP API behind static calls that build a request, send it through a RestUtil
 * bound to one persistent RestManager component, and hand parsed JSON, textures, audio clips or
 * asset bundles to callbacks. Each call builds its URL from Config hosts, adds the current bearer
 * token, and routes failures through interceptError. On a 401 or invalid_grant error,
 * interceptError refreshes the token and re-runs the original call with the same callbacks. The
 * instance must exist, via Awake, before any static method runs, and a token must be obtained or
 * set before authorized calls can succeed.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using LanneTra.Utils;
using RestUtil = LanneTra.Utils.RestUtil;
using LanneTra.Utils.Rest;
using Stories.Framework;
using Stories.Framework.Api;
using UnityEngine;
using UnityEngine.Networking;
using Asset = Stories.Framework.Api.Asset;
using Project = Stories.Framework.Api.Project;

namespace Jalnolin.Common
{
    public class RestManager : MonoBehaviour
    {
        // Endpoints
        private const string GET_ACCESS_TOKEN = "/oauth/v2/token";
        /// <summary>
        /// Each path is appended to Config.ApiHost by GetApiUrl with plain concatenation, and the
        /// {0}/{1}/{2} placeholders are filled afterwards by string.Format at the call site.
        /// </summary>
        private const string GET_PROJECTS = "api/v2/projects";
        private const string GET_PROJECT = "api/v2/project/{0}";
        private const string GET_EPISODES = "api/v2/project/{0}";
        private const string GET_EPISODE = "api/v2/episode/{0}";
        private const string GET_STATUSES = "api/v2/episode/{0}/statuses";
        private const string GET_STATUS = "api/v2/epsiode/{0}/status/{1}";
        private const string GET_ASSETS = "api/v2/episode/{0}/assets";
        private const string GET_SPECIFIC_ASSETS = "api/v2/episode/{0}/assets/{1}";
        private const string GET_ASSET = "api/v2/episode/{0}/asset/{1}";
        /// <summary>
        /// The did query value comes from getDummyId, a fresh GUID per call, so repeated requests
        /// for the same asset never share a URL.
        /// </summary>
        private const string GET_ASSET_WITH_DUMMY_ID = "api/v2/episode/{0}/asset/{1}?did={2}";
        private const string GET_THUMBNAIL = "api/v2/episode/{0}/asset/{1}/thumbnail";
        private const string GET_PROJECTTHUMBNAIL = "api/v2/project/{0}/thumbnail";
        private const string SAVE_STATUS = "/api/v2/episode/{0}/status/save";
        private const string AUTOSAVE_STATUS = "api/v2/episode/{0}/status/autosave";
        /// <summary>
        /// Path prefix placed between Config.AssetBundleHost and the bundle id by
        /// getAssetBundleHost.
        /// </summary>
        private const string GET_ASSETBUNDLE = "assetbundles/";

        /// <summary>
        /// Set by the first Awake; every static method dereferences it, so calling any of them
        /// before a RestManager has woken throws a NullReferenceException.
        /// </summary>
        private static RestManager instance;

        private RestUtil.RestUtil restUtil;
        /// <summary>
        /// Sent as the Bearer value by addAuthHeader and replaced whenever a token response arrives
        /// or the AccessToken setter is used.
        /// </summary>
        private string accessToken;
        /// <summary>
        /// When this is null or empty, interceptError cannot refresh and turns an authorization
        /// error into a plain error carrying its description.
        /// </summary>
        private string refreshToken;
        /// <summary>
        /// Written by the CurrentProjectId setter and by a successful GetProject.
        /// </summary>
        private int m_CurrentProjectId;

        public RestManager()
        {
        }

        /// <summary>
        /// These setters write straight into the singleton, so they too need Awake to have run;
        /// there are no matching getters.
        /// </summary>
        public static string AccessToken { set { instance.accessToken = value; } }

        public static string RefreshToken { set { instance.refreshToken = value; } }

        public static int CurrentProjectId { set { instance.m_CurrentProjectId = value; } }

        /// <summary>
        /// The first instance becomes the singleton and survives scene loads, while any later copy
        /// destroys its own GameObject; RestUtil is bound to this component to send the requests.
        /// </summary>
        public void Awake()
        {
            // Returning here keeps a duplicate from replacing the singleton and from creating a
            // second RestUtil.
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }

            instance = this;
            DontDestroyOnLoad(gameObject);

            restUtil = RestUtil.RestUtil.Initialize(this);
        }

        /// <summary>
        /// Posts a password grant as form data, then stores both returned tokens on the instance
        /// and also copies the access token into LoginCredentials.
        /// </summary>
        public static void GetAccessToken(string username, string password, Action onCompletion,
            Action<RestUtil.RestCallError> onError)
        {
            var builder = new WebRequestBuilder()
                .Url(GetApiUrl(GET_ACCESS_TOKEN))
                .Verb(Verbs.POST)
                .ContentType("application/x-www-form-urlencoded")
                .FormData("grant_type", "password")
                .FormData("username", username)
                .FormData("password", password);

            // The client id and secret join the same form body after the grant fields.
            addClientCredentials(ref builder);


            instance.restUtil.Send(builder,
                (handler) =>
                {
                    var response = JsonConvert.DeserializeObject<AccessTokenResponse>(handler.text);
                    instance.accessToken = response.AccessToken;
                    instance.refreshToken = response.RefreshToken;
                    // Only this login path updates LoginCredentials; RefreshAccesToken stores the
                    // new tokens on the instance alone.
                    LoginCredentials.AccessToken = response.AccessToken;
                    if (onCompletion != null)
                        onCompletion();
                },
                (restError) => { interceptError(restError, () => { if (onError != null) onError(restError); }, onError); });
        }


        /// <summary>
        /// Exchanges the stored refresh token for a new token pair; interceptError uses it as the
        /// retry step, running onCompletion, which is the original call, once the new tokens are
        /// stored.
        /// </summary>
        public static void RefreshAccesToken(Action onCompletion,
            Action<RestUtil.RestCallError> onError)
        {
            Debug.Log("Refresh access");
            var builder = new WebRequestBuilder()
                .Url(GetApiUrl(GET_ACCESS_TOKEN))
                .Verb(Verbs.POST)
                .ContentType("application/x-www-form-urlencoded")
                .FormData("grant_type", "refresh_token")
                .FormData("refresh_token", instance.refreshToken);

            addClientCredentials(ref builder);


            // Errors go straight to onError rather than through interceptError, so a rejected
            // refresh cannot start another refresh and loop.
            instance.restUtil.Send(builder,
                (handler) =>
                {
                    var response = JsonConvert.DeserializeObject<AccessTokenResponse>(handler.text);
                    instance.accessToken = response.AccessToken;
                    instance.refreshToken = response.RefreshToken;
                    if (onCompletion != null)
                        onCompletion();
                },
                onError);
        }

        /// <summary>
        /// Fetches the project list, logging the raw response body before parsing it into Project
        /// objects.
        /// </summary>
        public static void GetProjects(Action<List<Project>> onCompletion,
            Action<RestUtil.RestCallError> onError)
        {
            var builder = new WebRequestBuilder()
                .Url(GetApiUrl(GET_PROJECTS));

            addAuthHeader(ref builder);
            // On a 401 or invalid_grant, the error lambda refreshes the token and calls
            // GetProjects again with the same callbacks; the new call builds a fresh builder, so
            // addAuthHeader picks up the new token.
            instance.restUtil.Send(builder,
                (handler) =>
                {
                    Debug.Log(handler.text);
                    var response = JsonConvert.DeserializeObject<List<Project>>(handler.text);
                    if (onCompletion != null)
                        onCompletion(response);
                },
                (restError) => { interceptError(restError, () => { GetProjects(onCompletion, onError); }, onError); });
        }
        
        public static void GetObjAsset(int assetId, Action<Asset> onCompletion, Action<RestUtil.RestCallError> onError)
        {
            var builder = new WebRequestBuilder()
                .Url(string.Format(GetApiUrl(GET_ASSET), 1, assetId));
            addAuthHeader(ref builder);
            instance.restUtil.Send(builder,
                (handler) =>
                {
                    var response = JsonConvert.DeserializeObject<Asset>(handler.text);
                    if (onCompletion != null)
                        onCompletion(response);
                },
                (restError) => { interceptError(restError, () => { GetObjAsset(assetId, onCompletion, onError); }, onError); });
        }

        /// <summary>
        /// Lists all assets of an episode.
        /// </summary>
        public static void GetAssets(int episodeId, Action<List<Asset>> onCompletion,
            Action<RestUtil.RestCallError> onError)
        {
            var builder = new WebRequestBuilder()
                .Url(string.Format(GetApiUrl(GET_ASSETS), episodeId));

            addAuthHeader(ref builder);
            instance.restUtil.Send(builder,
                (handler) =>
                {
                    var response = JsonConvert.DeserializeObject<List<Asset>>(handler.text);
                    if (onCompletion != null)
                        onCompletion(response);
                },
                (restError) => { interceptError(restError, () => { GetAssets(episodeId, onCompletion, onError); }, onError); });
        }

        /// <summary>
        /// The assetType string is inserted unescaped as a path segment after the episode id, for
        /// example episode 3 with type "image" gives ApiHost + "api/v2/episode/3/assets/image".
        /// </summary>
        public static void GetAssets(int episodeId, string assetType, Action<List<Asset>> onCompletion,
            Action<RestUtil.RestCallError> onError)
        {
            var builder = new WebRequestBuilder()
                .Url(string.Format(GetApiUrl(GET_SPECIFIC_ASSETS), episodeId, assetType));

            addAuthHeader(ref builder);
            instance.restUtil.Send(builder,
                (handler) =>
                {
                    var response = JsonConvert.DeserializeObject<List<Asset>>(handler.text);
                    if (onCompletion != null)
                        onCompletion(response);
                },
                (restError) => { interceptError(restError, () => { GetAssets(episodeId, assetType, onCompletion, onError); }, onError);});
        }

        /// <summary>
        /// Parses the episode's saved statuses into StatusResponse objects.
        /// </summary>
        public static void GetStatuses(int episodeId, Action<List<StatusResponse>> onCompletion,
            Action<RestUtil.RestCallError> onError)
        {
            var builder = new WebRequestBuilder()
                .Url(string.Format(GetApiUrl(GET_STATUSES), episodeId));

            addAuthHeader(ref builder);
            instance.restUtil.Send(builder,
                (handler) =>
                {
                    var response = JsonConvert.DeserializeObject<List<StatusResponse>>(handler.text);
                    if (onCompletion != null)
                        onCompletion(response);
                },
                (restError) => {interceptError(restError, () => { GetStatuses(episodeId, onCompletion, onError); }, onError); });
        }

        /// <summary>
        /// SaveBook
        /// </summary>
        /// <param name="autoSave">Add the book as an autosaved book</param>
        public static void SaveBook(int episodeId, string bookData, Action onCompletion,
                Action<RestUtil.RestCallError> onError, bool autoSave = false, string name = null)
        {
            // autoSave selects the endpoint: episode 7 with autoSave true posts to ApiHost +
            // "api/v2/episode/7/status/autosave", otherwise to the save path.
            var builder = new WebRequestBuilder()
                .Url(string.Format(GetApiUrl(autoSave ? AUTOSAVE_STATUS : SAVE_STATUS), episodeId))
                .Verb(Verbs.POST)
                .ContentType("application/x-www-form-urlencoded")
                .FormData("status", bookData)
                .FormData("name", name);
            
            addAuthHeader(ref builder);
            // Both branches send the same request and differ only in the retry after a token
            // refresh, which re-runs SaveBook and so rebuilds the form body and header with the
            // new token.
            if (name != null)
            {
                instance.restUtil.Send(builder,
                (handler) =>
                {
                    if (onCompletion != null)
                        onCompletion();
                },
                (restError) => { interceptError(restError, () => { SaveBook(episodeId, bookData, onCompletion, onError, autoSave, name); }, onError);});

            }
            else 
            {
                instance.restUtil.Send(builder,
                (handler) =>
                {
                    if (onCompletion != null)
                        onCompletion();
                },
                (restError) => {interceptError(restError, () => { SaveBook(episodeId, bookData, onCompletion, onError, autoSave); }, onError); });
            }            
        }

        /// <summary>
        /// The body is parsed only when onCompletion is given, so with a null callback the response
        /// is fetched and discarded.
        /// </summary>
        public static void GetEpisode(int episodeId, Action<Episode> onCompletion, Action<RestUtil.RestCallError> onError)
        {
            var builder = new WebRequestBuilder()
                .Url(string.Format(GetApiUrl(GET_EPISODE), episodeId))
                .ContentType("application/json");
            addAuthHeader(ref builder);

            instance.restUtil.Send(builder, (handler) =>
            {
                if (onCompletion != null)
                    onCompletion(JsonConvert.DeserializeObject<Episode>(handler.text));
            }, (restError) => { interceptError(restError, () => { GetEpisode(episodeId, onCompletion, onError); }, onError);});
        }

        /// <summary>
        /// The builder installs a DownloadHandlerTexture, which is why the handler passed back can
        /// be cast to that type.
        /// </summary>
        public static void GetThumbRaw(int episodeId, int assetId, Action<DownloadHandlerTexture> onCompletion,
            Action<RestUtil.RestCallError> onError)
        {
            var builder = new WebRequestBuilder()
                .Url(string.Format(GetApiUrl(GET_THUMBNAIL), episodeId, assetId))
                .Handler(new DownloadHandlerTexture());
            addAuthHeader(ref builder);

            instance.restUtil.Send(builder, (handler) =>
                {
                    if (onCompletion != null)
                        onCompletion((DownloadHandlerTexture)handler);
                },
                (restError) => { interceptError(restError, () => { GetThumbRaw(episodeId, assetId, onCompletion, onError); }, onError); });
        }

        /// <summary>
        /// Wraps GetProjectThumbRaw and passes on only the decoded texture.
        /// </summary>
        public static void GetProjectThumb(int projectId, Action<Texture> onCompletion, Action<RestUtil.RestCallError> onError)
        {
            GetProjectThumbRaw(projectId, (handler) =>
            {
                if (onCompletion != null)
                    onCompletion(handler.texture);
            }, onError);
        }

        /// <summary>
        /// Requests the project thumbnail with a texture handler; failures get the same
        /// refresh-and-retry as the other authorized calls.
        /// </summary>
        public static void GetProjectThumbRaw(int projectId, Action<DownloadHandlerTexture> onCompletion,
            Action<RestUtil.RestCallError> onError)
        {
            var builder = new WebRequestBuilder()
                .Url(string.Format(GetApiUrl(GET_PROJECTTHUMBNAIL), projectId))
                .Handler(new DownloadHandlerTexture());
            addAuthHeader(ref builder);

            instance.restUtil.Send(builder, (handler) =>
                {
                    if (onCompletion != null)
                        onCompletion((DownloadHandlerTexture)handler);
                },
                (restError) => { interceptError(restError, () => { GetProjectThumbRaw(projectId, onCompletion, onError); }, onError); });
        }

        /// <summary>
        /// Asset bundles come from Config.AssetBundleHost without an Authorization header, yet
        /// errors still pass through interceptError, so a 401 here also triggers a token refresh
        /// and a retry.
        /// </summary>
        public static void GetAssetBundleRaw(string assetbundleId, Action<DownloadHandlerAssetBundle> onCompletion,
            Action<RestUtil.RestCallError> onError)
        {
            // getAssetBundleHost already appends the id, so this Format call only changes the URL
            // if it contains a {0} placeholder.
            string url = string.Format(getAssetBundleHost(assetbundleId), assetbundleId);
            // A CRC of 0 tells DownloadHandlerAssetBundle to skip the checksum check.
            var builder = new WebRequestBuilder()
                .Url(url)
                .Handler(new DownloadHandlerAssetBundle(url, 0));

            instance.restUtil.Send(builder, (handler) =>
                {
                    if (onCompletion != null)
                        onCompletion((DownloadHandlerAssetBundle)handler);
                },
                (restError) => { interceptError(restError, () => { GetAssetBundleRaw(assetbundleId, onCompletion, onError); }, onError); });
        }

        /// <summary>
        /// Unwraps the loaded AssetBundle from the raw handler.
        /// </summary>
        public static void GetAssetBundle(string assetbundleId, Action<AssetBundle> onCompletion,
            Action<RestUtil.RestCallError> onError)
        {
            GetAssetBundleRaw(assetbundleId, (handler) =>
            {
                if (onCompletion != null)
                    onCompletion(handler.assetBundle);
            }, onError);
        }

        /// <summary>
        /// Wraps GetThumbRaw and passes on only the decoded texture.
        /// </summary>
        public static void GetThumb(int episodeId, int assetId, Action<Texture> onCompletion,
            Action<RestUtil.RestCallError> onError)
        {
            GetThumbRaw(episodeId, assetId, (handler) =>
            {
                if (onCompletion != null)
                    onCompletion(handler.texture);
            }, onError);
        }

        /// <summary>
        /// Fetches any URL as text with the bearer header attached, so the token is sent to
        /// whatever host the URL names.
        /// </summary>
        public static void GetTextRaw(string url, Action<string> onCompletion, Action<RestUtil.RestCallError> onError)
        {
            var builder = new WebRequestBuilder()
                .Url(url)
                .ContentType("text/plain");

            addAuthHeader(ref builder);
            instance.restUtil.Send(builder, (handler) =>
                {
                    if (onCompletion != null)
                        onCompletion(handler.text);
                },
                (restError) => { interceptError(restError, () => { GetTextRaw(url, onCompletion, onError); }, onError); });
        }

        /// <summary>
        /// With requestAuthentication false, no header is added and errors go straight to onError,
        /// skipping the refresh path.
        /// </summary>
        public static void GetTextureRaw(string url, Action<DownloadHandlerTexture> onCompletion,
            Action<RestUtil.RestCallError> onError, bool requestAuthentication = true)
        {
            var builder = new WebRequestBuilder()
                .Url(url)
                .Handler(new DownloadHandlerTexture());
            if (requestAuthentication)
            {
                addAuthHeader(ref builder);
            }

            instance.restUtil.Send(builder, (handler) =>
                {
                    if (onCompletion != null)
                        onCompletion((DownloadHandlerTexture)handler);
                },
                (restError) => { if (requestAuthentication) interceptError(restError, () => { GetTextureRaw(url, onCompletion, onError); }, onError); else onError(restError); });
        }

        public static void GetTextureRaw(int episodeId, int assetId, Action<DownloadHandlerTexture> onCompletion,
            Action<RestUtil.RestCallError> onError)
        {
            // Uses the asset URL with a fresh dummy id, so each texture request has a distinct
            // query string; authentication is always requested here.
            GetTextureRaw(string.Format(GetApiUrl(GET_ASSET_WITH_DUMMY_ID), episodeId, assetId, getDummyId()),
                onCompletion, onError, true);
        }

        /// <summary>
        /// Passes on only the decoded texture from GetTextureRaw.
        /// </summary>
        public static void GetTexture(int episodeId, int assetId, Action<Texture> onCompletion,
            Action<RestUtil.RestCallError> onError)
        {
            GetTextureRaw(episodeId, assetId, (handler) =>
            {
                if (onCompletion != null)
                    onCompletion(handler.texture);
            }, onError);
        }

        /// <summary>
        /// Turns the raw audio handler into a clip, or reports an error when the clip is null or
        /// reading it throws.
        /// </summary>
        public static void GetSound(int episodeId, int assetId, AudioType audioType, Action<AudioClip> onCompletion,
            Action<RestUtil.RestCallError> onError)
        {
            GetSoundRaw(episodeId, assetId, audioType, (handler) =>
            {
                try
                {
                    // Reading audioClip sits inside the try because decoding happens on access and
                    // can throw.
                    AudioClip clip = handler.audioClip;
                    if (clip == null)
                    {
                        // The localized message comes from the T() extension on the key string.
                        onError(new RestUtil.RestCallError()
                        {
                            Response = new ApiErrorResponse()
                            {
                                Message = "error_unsupported_audio_type".T()
                            }
                        });
                    }
                    else
                    {
                        if (onCompletion != null)
                            onCompletion(clip);
                    }
                }
                catch (Exception)
                {
                    // Any exception from reading the clip becomes an error whose message names the
                    // asset id, for example "error fetching sound 42".
                    onError(new RestUtil.RestCallError()
                    {
                        Response =
                            new ApiErrorResponse() { Message = "error fetching sound " + assetId }
                    });
                }
            }, onError);
        }

        public static void GetSoundRaw(int episodeId, int assetId, AudioType audioType,
            Action<DownloadHandlerAudioClip> onCompletion, Action<RestUtil.RestCallError> onError)
        {
            // Unlike the texture path, this URL has no dummy id, so repeated requests for one
            // asset share a URL.
            var url = string.Format(GetApiUrl(GET_ASSET), episodeId, assetId);

            // The same URL and the caller's AudioType go to DownloadHandlerAudioClip so it knows
            // how to decode the body.
            var builder = new WebRequestBuilder()
                .Url(url)
                .Handler(new DownloadHandlerAudioClip(url, audioType));

            addAuthHeader(ref builder);
            instance.restUtil.Send(builder,
                (handler) =>
                {
                    if (onCompletion != null)
                        onCompletion((DownloadHandlerAudioClip)handler);
                },
                (restError) => { interceptError(restError, () => { GetSoundRaw(episodeId, assetId, audioType, onCompletion, onError); }, onError); });
        }

        /// <summary>
        /// Loads one project and records its id as the current project.
        /// </summary>
        public static void GetProject(int projectId, Action<Project> onCompletion,
            Action<RestUtil.RestCallError> onError)
        {
            var builder = new WebRequestBuilder()
                .Url(string.Format(GetApiUrl(GET_PROJECT), projectId))
                .ContentType("application/json");
            addAuthHeader(ref builder);

            instance.restUtil.Send(builder, (handler) =>
            {
                if (onCompletion != null)
                {
                    // The id is recorded only after a successful response, and only when
                    // onCompletion is supplied.
                    instance.m_CurrentProjectId = projectId;
                    onCompletion(JsonConvert.DeserializeObject<Project>(handler.text));
                }
            }, (restError) =>
            {
                interceptError(restError, () => { GetProject(projectId, onCompletion, onError); }, onError);
            });
        }

        /// <summary>
        /// Decides between refreshing and failing: an authorization error with a stored refresh
        /// token runs RefreshAccesToken, whose completion is onSuccess, the caller's retry; without
        /// a refresh token, a new error holds only the description; any other error is passed
        /// through.
        /// </summary>
        private static void interceptError(RestUtil.RestCallError error, Action onSuccess,
            Action<RestUtil.RestCallError> defaultOnError)
        {
            // Calling Equals on the literal keeps this check working when error.Error is null.
            if ("invalid_grant".Equals(error.Error) || error.Code == 401)
            {
                if (!string.IsNullOrEmpty(instance.refreshToken))
                    RefreshAccesToken(onSuccess, defaultOnError);
                else
                    defaultOnError(new RestUtil.RestCallError() { Response = new ApiErrorResponse()
                    {
                        Message = error.Description
                    }});
            }
            else
            {
                defaultOnError(error);
            }
        }

        /// <summary>
        /// Plain concatenation, so the host must end with a slash for paths without a leading one,
        /// and a path with a leading slash needs a host without one.
        /// </summary>
        public static string GetApiUrl(string path)
        {
            return string.Format("{0}{1}", Jalnolin.Common.Config.ApiHost, path);
        }

        /// <summary>
        /// Returns AssetBundleHost + "assetbundles/" + id, the full bundle URL.
        /// </summary>
        private static string getAssetBundleHost(string assetBundleId)
        {
            return string.Format("{0}{1}{2}", Jalnolin.Common.Config.AssetBundleHost, GET_ASSETBUNDLE, assetBundleId);
        }

        private static string getHostUrl()
        {
            string href = WebglPlugin.GetUrlFromPage();
            string[] segments = href.Split('/');
            return string.Format("{0}//{1}/", segments[0], segments[2]);
        }

        /// <summary>
        /// Gives the same URL GetSoundRaw uses for an asset, without the dummy id query.
        /// </summary>
        public static string GetAssetPath(int episodeId, int assetId)
        {
            return string.Format(GetApiUrl(GET_ASSET), episodeId, assetId);
        }

        /// <summary>
        /// The client id and secret go into the form body, not into headers, so the method only
        /// works on builders that post form data.
        /// </summary>
        private static void addClientCredentials(ref WebRequestBuilder builder)
        {
            builder
                .FormData("client_id", Common.Config.ApiClientId)
                .FormData("client_secret", Jalnolin.Common.Config.ApiClientSecret);
        }

        /// <summary>
        /// Reads the token at call time, so a request rebuilt after a refresh carries the new
        /// token.
        /// </summary>
        private static void addAuthHeader(ref WebRequestBuilder builder)
        {
            builder.Header("Authorization", string.Format("Bearer {0}", instance.accessToken));
        }

        /// <summary>
        /// A new GUID string each call.
        /// </summary>
        private static string getDummyId()
        {
            return System.Guid.NewGuid().ToString();
        }
    }
}
