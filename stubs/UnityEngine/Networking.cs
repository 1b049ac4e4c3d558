/*
 * Stand-in for the engine's web requests: a real HTTP request on a worker thread. responseCode is
 * the HTTP status, or 0 with error set when nothing answers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Unlike Unity, nothing here sets a download handler or reads the response body, so
    /// downloadHandler stays null and only responseCode and error come back; Unity's Get and Post
    /// attach a DownloadHandlerBuffer.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        readonly string method;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        public UploadHandlerRaw uploadHandler;
        public DownloadHandlerBuffer downloadHandler;
        public long responseCode { get; private set; }
        public string error { get; private set; }

        UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET");
        }

        /// <summary>Sends postData as a form body unless the caller replaces the upload handler.</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            UnityWebRequest r = new UnityWebRequest(uri, "POST");
            r.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData));
            r.headers["Content-Type"] = "application/x-www-form-urlencoded";
            return r;
        }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        public AsyncOperation SendWebRequest()
        {
            AsyncOperation op = new AsyncOperation();
            Task.Run(() =>
            {
                Send();
                op.done = true;
            });
            return op;
        }

        /// <summary>Drops the handlers; this stand-in holds no native resources.</summary>
        public void Dispose()
        {
            uploadHandler = null;
            downloadHandler = null;
        }

        void Send()
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = method;
                // This stub uses a fixed 10-second timeout, unlike Unity, whose requests have no
                // timeout unless one is set.
                request.Timeout = 10000;
                foreach (var h in headers)
                {
                    if (h.Key == "Content-Type") request.ContentType = h.Value; else request.Headers[h.Key] = h.Value;
                }
                if (uploadHandler != null)
                {
                    using (Stream s = request.GetRequestStream()) s.Write(uploadHandler.data, 0, uploadHandler.data.Length);
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    responseCode = (long)response.StatusCode;
                }
            }
            catch (WebException e)
            {
                HttpWebResponse response = e.Response as HttpWebResponse;
                responseCode = response == null ? 0 : (long)response.StatusCode;
                error = response == null ? e.Message : "HTTP/1.1 " + responseCode + " " + response.StatusDescription;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }

    public class UploadHandlerRaw
    {
        internal readonly byte[] data;

        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class DownloadHandlerBuffer
    {
    }
}
