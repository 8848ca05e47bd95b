/*
 * Builds a UnityWebRequest from settings collected by chained calls, each of which returns the
 * same builder. Form fields and headers are kept in the order they are added. Build turns the
 * fields into one url-encoded body and then applies the content type and headers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace LanneTra.Utils.Rest
{
    /// <summary>
    /// Collects the parts of a request fluently and builds the UnityWebRequest. Without a verb the
    /// request is a GET; without a handler the body is buffered.
    /// </summary>
    public class WebRequestBuilder
    {
        private string url;
        /// <summary>
        /// A builder whose Verb is never called sends GET.
        /// </summary>
        private Verbs verb = Verbs.GET;
        private string contentType;
        private DownloadHandler handler;
        private readonly List<KeyValuePair<string, string>> formData = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();

        public WebRequestBuilder Url(string url)
        {
            this.url = url;
            return this;
        }

        public WebRequestBuilder Verb(Verbs verb)
        {
            this.verb = verb;
            return this;
        }

        public WebRequestBuilder ContentType(string contentType)
        {
            this.contentType = contentType;
            return this;
        }

        /// <summary>
        /// The fields are sent url-encoded as the body; a field with a null value is left out.
        /// </summary>
        public WebRequestBuilder FormData(string key, string value)
        {
            // Duplicate keys are kept, so the same field can be sent more than once.
            if (value != null)
                formData.Add(new KeyValuePair<string, string>(key, value));
            return this;
        }

        public WebRequestBuilder Header(string key, string value)
        {
            // Headers are applied in the order added, after the content type.
            headers.Add(new KeyValuePair<string, string>(key, value));
            return this;
        }

        public WebRequestBuilder Handler(DownloadHandler handler)
        {
            this.handler = handler;
            return this;
        }

        public UnityWebRequest Build()
        {
            // The name of the Verbs member becomes the HTTP method string.
            var request = new UnityWebRequest(url, verb.ToString(), handler ?? new DownloadHandlerBuffer(), null);
            // Without form fields, no upload handler is set and the request has no body.
            if (formData.Count > 0)
            {
                var body = new StringBuilder();
                foreach (KeyValuePair<string, string> field in formData)
                {
                    // Fields are joined with '&' and each key and value is escaped, so ("name",
                    // "Ann") and ("q", "a b&c") give "name=Ann&q=a%20b%26c".
                    if (body.Length > 0)
                        body.Append('&');
                    body.Append(Uri.EscapeDataString(field.Key)).Append('=').Append(Uri.EscapeDataString(field.Value));
                }
                request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body.ToString()));
            }
            // A Content-Type header is set only if ContentType was called, even when a form body
            // exists.
            if (contentType != null)
                request.SetRequestHeader("Content-Type", contentType);
            foreach (KeyValuePair<string, string> header in headers)
                request.SetRequestHeader(header.Key, header.Value);
            return request;
        }
    }
}
