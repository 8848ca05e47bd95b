// Stand-in for UnityEngine.Networking.UnityWebRequest: a real HTTP call made with the framework's
// HttpClient (no proxy) on a worker thread. SendWebRequest returns an AsyncOperation whose isDone
// turns true when the call has ended, which is what a coroutine waits on.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client =
            new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };

        private readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();
        private Task task;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
            : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }

        public string method { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public long responseCode { get; private set; }

        public string error { get; private set; }

        public bool isNetworkError { get; private set; }

        public bool isHttpError { get; private set; }

        public bool isDone
        {
            get { return task != null && task.IsCompleted; }
        }

        public void SetRequestHeader(string name, string value)
        {
            requestHeaders[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Unity throws when a request is sent a second time; this stub instead starts another
            // call on the worker pool, running send again over the same fields.
            task = Task.Run(send);
            return new UnityWebRequestAsyncOperation(this);
        }

        // Aborts the call when it is still running.
        public void Dispose()
        {
            cancellation.Cancel();
        }

        private async Task send()
        {
            try
            {
                var message = new HttpRequestMessage(new HttpMethod(method), url);
                // Unity sends a body with no Content-Type set as application/octet-stream; here
                // the body carries no Content-Type unless SetRequestHeader gave one.
                if (uploadHandler != null)
                    message.Content = new ByteArrayContent(uploadHandler.data);
                foreach (KeyValuePair<string, string> header in requestHeaders)
                {
                    // HttpClient carries Content-Type on the body only, so a request without one
                    // sends no Content-Type.
                    if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        if (message.Content != null)
                            message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
                    }
                    else
                    {
                        message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }

                using (HttpResponseMessage response = await client.SendAsync(message, cancellation.Token))
                {
                    responseCode = (long)response.StatusCode;
                    byte[] body = await response.Content.ReadAsByteArrayAsync(cancellation.Token);
                    if (downloadHandler != null)
                        downloadHandler.ReceiveData(body);
                    if (responseCode >= 400)
                    {
                        isHttpError = true;
                        error = string.Format("HTTP/1.1 {0} {1}", responseCode, response.ReasonPhrase);
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly UnityWebRequest webRequest;

        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
        {
            this.webRequest = webRequest;
        }

        public override bool isDone
        {
            get { return webRequest.isDone; }
        }
    }
}
