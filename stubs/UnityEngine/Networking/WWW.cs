// Stand-in for Unity's WWW: a GET started when it is made, through UnityWebRequest; a coroutine
// that yields it waits until the call has ended.
using System;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = new UnityWebRequest(url, "GET", new DownloadHandlerBuffer(), null);
            request.SendWebRequest();
        }

        public override bool keepWaiting
        {
            get { return !request.isDone; }
        }

        public string url
        {
            get { return request.url; }
        }

        // Null when the call succeeded.
        public string error
        {
            get { return request.isNetworkError || request.isHttpError ? request.error : null; }
        }

        public string text
        {
            get { return request.downloadHandler.text; }
        }

        public void Dispose()
        {
            request.Dispose();
        }
    }
}
