using System;
using System.Collections;
using LanneTra.Utils.Rest;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Stories.Framework.Api;
using UnityEngine;
using UnityEngine.Networking;

namespace LanneTra.Utils.RestUtil
{
    /// <summary>
    /// Sends requests as coroutines on the MonoBehaviour it was initialized with, so a request
    /// stops when that behaviour is destroyed.
    /// </summary>
    public class RestUtil
    {
        private MonoBehaviour host;

        private RestUtil(MonoBehaviour host)
        {
            this.host = host;
        }

        public static RestUtil Initialize(MonoBehaviour host)
        {
            return new RestUtil(host);
        }

        /// <summary>
        /// onSuccess gets the download handler of a call answered below 400; any other end goes
        /// to onError.
        /// </summary>
        public void Send(WebRequestBuilder builder, Action<DownloadHandler> onSuccess, Action<RestCallError> onError)
        {
            host.StartCoroutine(send(builder.Build(), onSuccess, onError));
        }

        private IEnumerator send(UnityWebRequest request, Action<DownloadHandler> onSuccess, Action<RestCallError> onError)
        {
            using (request)
            {
                yield return request.SendWebRequest();

                if (request.isNetworkError || request.isHttpError)
                {
                    if (onError != null)
                        onError(toError(request));
                }
                else if (onSuccess != null)
                {
                    onSuccess(request.downloadHandler);
                }
            }
        }

        /// <summary>
        /// A JSON object body gives the OAuth "error" and "error_description" fields and the parsed
        /// Response; without one, Response stays null and Error is the request's error text.
        /// </summary>
        private static RestCallError toError(UnityWebRequest request)
        {
            var error = new RestCallError { Code = request.responseCode, Error = request.error };
            string text = request.downloadHandler != null ? request.downloadHandler.text : null;
            if (string.IsNullOrEmpty(text))
                return error;
            try
            {
                JObject body = JObject.Parse(text);
                error.Error = (string)body["error"] ?? error.Error;
                error.Description = (string)body["error_description"];
                error.Response = body.ToObject<ApiErrorResponse>();
            }
            catch (JsonException)
            {
            }
            return error;
        }
    }
}
