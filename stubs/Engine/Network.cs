// Stand-in for Unity's WWW, WWWForm and UnityWebRequest over HttpClient. When the settings name a
// server, every http(s) request goes to it, keeping the original host in the path; nothing leaves
// this machine. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value ?? "")); }
        public void AddField(string name, int value) { AddField(name, value.ToString()); }
    }

    /// <summary>One request on HttpClient; its result is read on the loop's thread once done.</summary>
    internal class HttpCall
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        public volatile bool done;
        public byte[] body = new byte[0];
        public long status;
        public string error;
        public bool networkError;

        public static string Route(string url)
        {
            url = url.Trim();
            string server = Stubs.Settings.Current.HttpBase;
            if (string.IsNullOrEmpty(server) || url.StartsWith("file://")) return url;
            int i = url.IndexOf("://", StringComparison.Ordinal);
            return server.TrimEnd('/') + "/" + (i < 0 ? url : url.Substring(i + 3));
        }
        public HttpCall(string url, HttpContent content)
        {
            url = Route(url);
            if (url.StartsWith("file://"))
            {
                try { body = System.IO.File.ReadAllBytes(new Uri(url).LocalPath); status = 200; }
                catch (Exception e) { error = e.Message; networkError = true; }
                done = true;
                return;
            }
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage r = content == null ? await client.GetAsync(url) : await client.PostAsync(url, content);
                    body = await r.Content.ReadAsByteArrayAsync();
                    status = (long)r.StatusCode;
                    if (!r.IsSuccessStatusCode) error = status + " " + r.ReasonPhrase;
                }
                catch (Exception e) { error = e.InnerException?.Message ?? e.Message; networkError = true; }
                done = true;
            });
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly HttpCall call;
        Texture2D tex;
        public string url { get; private set; }
        public WWW(string url) { this.url = url; call = new HttpCall(url, null); }
        public WWW(string url, WWWForm form) { this.url = url; call = new HttpCall(url, new FormUrlEncodedContent(form.fields)); }
        public WWW(string url, byte[] postData) { this.url = url; call = new HttpCall(url, new ByteArrayContent(postData ?? new byte[0])); }
        public override bool keepWaiting { get { return !call.done; } }
        public bool isDone { get { return call.done; } }
        public string error { get { return call.done ? call.error : null; } }
        public byte[] bytes { get { return call.body; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(call.body); } }
        public Texture2D texture
        {
            get
            {
                if (tex == null) { tex = new Texture2D(2, 2); if (!tex.LoadImage(call.body)) tex = new Texture2D(8, 8); }
                return tex;
            }
        }
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal HttpCall call;
        public string text { get { return call == null ? null : System.Text.Encoding.UTF8.GetString(call.body); } }
    }
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal HttpCall call;
        public override bool isDone { get { return call.done; } }
    }
    public class UnityWebRequest : IDisposable
    {
        HttpCall call;
        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public static UnityWebRequest Get(string url) { return new UnityWebRequest { url = url }; }
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            call = new HttpCall(url, null);
            downloadHandler.call = call;
            return new UnityWebRequestAsyncOperation { call = call };
        }
        public AsyncOperation Send() { return SendWebRequest(); }
        public bool isNetworkError { get { return call != null && call.done && call.networkError; } }
        public string error { get { return call?.error; } }
        public void Dispose() { }
    }
}
