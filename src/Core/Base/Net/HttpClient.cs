/*
 * Sends one JSON POST per client and reports the outcome through one of two events. Create makes a
 * fresh GameObject carrying the default User-Agent, PostJSON sets the content type and starts the
 * request coroutine, and the coroutine raises at most one event and then destroys the client, so a
 * client is used once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Ixdalor.Core.Base.Common;
using Ixdalor.Core.Base.Util;

namespace Ixdalor.Core.Base.Net
{
    /// <summary>
    /// One POST through WWW in a coroutine; the client's GameObject is destroyed when it is done.
    /// No response at all is reported as status -9000.
    /// </summary>
    public class HttpClient : UnityEngine.MonoBehaviour
    {
        public const int NO_RESPONSE = -9000;

        public delegate void ResponseDelegate(int status, string content);

        public event ResponseDelegate OnSuccess;

        public event ResponseDelegate OnError;

        /// <summary>
        /// Static and shared by all clients; set it before Create, since only new clients copy it.
        /// </summary>
        public static string DefaultUserAgent { get; set; }

        /// <summary>
        /// Read when PostJSON creates the request, so headers set after that call are not sent.
        /// </summary>
        public Dictionary<string, string> Headers = new Dictionary<string, string>();

        public static HttpClient Create()
        {
            var client = new UnityEngine.GameObject("HttpClient").AddComponent<HttpClient>();
            if (!string.IsNullOrEmpty(DefaultUserAgent))
            {
                client.Headers["User-Agent"] = DefaultUserAgent;
            }
            return client;
        }

        public void PostJSON(string url, object obj)
        {
            Headers["Content-Type"] = "application/json";
            StartCoroutine(Post(url, Encoding.UTF8.GetBytes(JSONUtil.Serialize(obj))));
        }

        private IEnumerator Post(string url, byte[] body)
        {
            using (var www = new UnityEngine.WWW(url, body, Headers))
            {
                yield return www;
                int status = GetStatus(www);
                MLog.df("HttpClient {0} status:{1} error:{2}", url, status, www.error);
                if (string.IsNullOrEmpty(www.error))
                {
                    if (OnSuccess != null)
                    {
                        OnSuccess(status, www.text);
                    }
                }
                else if (OnError != null)
                {
                    // The error handler gets the response body when there is one, otherwise WWW's
                    // error text.
                    OnError(status, string.IsNullOrEmpty(www.text) ? www.error : www.text);
                }
            }
            Destroy(this.gameObject);
        }

        /// <summary>
        /// "HTTP/1.1 404 Not Found" gives 404.
        /// </summary>
        private static int GetStatus(UnityEngine.WWW www)
        {
            string statusLine;
            int status;
            if (www.responseHeaders == null || !www.responseHeaders.TryGetValue("STATUS", out statusLine))
            {
                return NO_RESPONSE;
            }
            string[] parts = statusLine.Split(' ');
            // A status line without a numeric second word also gives NO_RESPONSE.
            return parts.Length > 1 && int.TryParse(parts[1], out status) ? status : NO_RESPONSE;
        }
    }
}
