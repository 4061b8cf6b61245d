// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity engine): nothing connects; a sent request finishes on the next frame as a network error.
using System;
using System.Collections.Generic;
using System.Net;

namespace UnityEngine.Networking
{
    /// <summary>
    /// A sent request ends on the next frame with isNetworkError true, error "Cannot connect to
    /// destination host", response code 0 and empty downloaded text.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        private const string NoConnectionError = "Cannot connect to destination host";

        private readonly string m_Url;
        private readonly string m_Method;
        private UnityWebRequestAsyncOperation m_Operation;
        private long m_ResponseCode;

        private UnityWebRequest(string url, string method)
        {
            m_Url = url;
            m_Method = method;
            downloadHandler = new DownloadHandler();
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET");
        }

        public static UnityWebRequest Post(string uri, string postData)
        {
            return new UnityWebRequest(uri, "POST");
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            return new UnityWebRequest(uri, "POST");
        }

        /// <summary>
        /// Form-encodes s as UTF-8: a space becomes '+', other reserved characters %XX.
        /// </summary>
        public static string EscapeURL(string s)
        {
            if (s == null)
            {
                throw new ArgumentNullException("s");
            }
            return WebUtility.UrlEncode(s);
        }

        public DownloadHandler downloadHandler { get; set; }

        public bool isDone
        {
            get { return m_Operation != null && m_Operation.isDone; }
        }

        public bool isNetworkError { get; private set; }

        public bool isHttpError
        {
            get { return m_ResponseCode >= 400; }
        }

        public string error { get; private set; }

        /// <summary>
        /// Nothing is ever downloaded.
        /// </summary>
        public float downloadProgress
        {
            get { return 0f; }
        }

        /// <summary>
        /// A request can be sent once.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its method cannot be called again");
            }
            m_Operation = new UnityWebRequestAsyncOperation();
            AsyncScheduler.CompleteAfterFrames(m_Operation, 1, () =>
            {
                m_ResponseCode = 0;
                isNetworkError = true;
                error = NoConnectionError;
            });
            return m_Operation;
        }

        public void Dispose()
        {
            downloadHandler = null;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    /// <summary>
    /// Holds what a request downloaded: here always nothing.
    /// </summary>
    public class DownloadHandler
    {
        internal DownloadHandler()
        {
        }

        public string text
        {
            get { return string.Empty; }
        }
    }
}
