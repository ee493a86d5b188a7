// Stand-in for UnityEngine.Networking.UnityWebRequest and WWWForm: real HTTP with HttpClient, to this
// machine only (a request to any other host fails as a network error and is never sent). The next
// frame waits for a request sent in this one, so it completes within a frame of game time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using StandIn;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        /// <summary>
        /// Unity sends binary data as a file part of a multipart form. Here the bytes are decoded
        /// as UTF-8 text and added as a plain field, and fileName and mimeType are ignored.
        /// </summary>
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) { AddField(fieldName, Encoding.UTF8.GetString(contents)); }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
        /// <summary>
        /// Unity returns the raw response bytes. This re-encodes the decoded text as UTF-8, so a
        /// binary body does not come back byte for byte.
        /// </summary>
        public byte[] data { get { return text == null ? null : Encoding.UTF8.GetBytes(text); } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        public string url { get; set; }
        public string method { get; set; }
        internal HttpContent content;
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }
        public int timeout { get; set; }

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET"); }
        public static UnityWebRequest Post(string uri, WWWForm form)
        {
            return new UnityWebRequest(uri, "POST") { content = new FormUrlEncodedContent(form.fields) };
        }
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            return new UnityWebRequest(uri, "POST") { content = new FormUrlEncodedContent(formFields) };
        }
        public void SetRequestHeader(string name, string value) { headers[name] = value; }
        /// <summary>
        /// This always returns null, while Unity returns the named header of the response.
        /// </summary>
        public string GetResponseHeader(string name) { return null; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            if (!OnThisMachine(url))
            {
                isNetworkError = true;
                error = "Cannot connect to destination host";
                isDone = op.isDone = true;
                return op;
            }
            var task = Task.Run(async () =>
            {
                try
                {
                    var msg = new HttpRequestMessage(new HttpMethod(method), url) { Content = content };
                    foreach (var h in headers) msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    var res = await client.SendAsync(msg);
                    responseCode = (long)res.StatusCode;
                    downloadHandler.text = await res.Content.ReadAsStringAsync();
                    if (!res.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode + " " + res.ReasonPhrase;
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e.Message;
                }
                isDone = true;
                op.isDone = true;
            });
            World.Track(task);
            return op;
        }
        static bool OnThisMachine(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsLoopback;
        }
        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }
        public void Dispose() { }
    }
}
