// Stand-in for the Unity engine: WWW and WWWForm doing real HTTP GET/POST, to the loopback address only.
// A request started in one frame is answered before the next frame starts (Engine.Step waits for it), so runs repeat.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddField(string fieldName, string value, Encoding e) { AddField(fieldName, value); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            files.Add(Tuple.Create(fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", files.Count > 0 ? "multipart/form-data" : "application/x-www-form-urlencoded" } }; }
        }
        public byte[] data { get { return Content().ReadAsByteArrayAsync().Result; } }

        internal HttpContent Content()
        {
            if (files.Count == 0) return new FormUrlEncodedContent(fields);
            var m = new MultipartFormDataContent();
            foreach (var f in fields) m.Add(new StringContent(f.Value), f.Key);
            foreach (var f in files)
            {
                var c = new ByteArrayContent(f.Item2);
                c.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.Item4);
                m.Add(c, f.Item1, f.Item3);
            }
            return m;
        }
    }

    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<Task> pending = new List<Task>();

        readonly Task task;
        readonly int startFrame;
        byte[] body;
        string err;
        AssetBundle bundle;
        Dictionary<string, string> headersIn = new Dictionary<string, string>();

        public string url { get; private set; }

        public WWW(string url) : this(url, (HttpContent)null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.Content(), null) { }
        public WWW(string url, byte[] postData) : this(url, Bytes(postData, null), null) { }
        public WWW(string url, byte[] postData, Hashtable headers) : this(url, Bytes(postData, null), headers.Cast<DictionaryEntry>().ToDictionary(e => e.Key.ToString(), e => e.Value?.ToString())) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, Bytes(postData, headers), headers) { }

        static HttpContent Bytes(byte[] data, Dictionary<string, string> headers)
        {
            var c = new ByteArrayContent(data ?? new byte[0]);
            string type = null;
            if (headers != null) headers.TryGetValue("Content-Type", out type);
            c.Headers.TryAddWithoutValidation("Content-Type", type ?? "application/x-www-form-urlencoded");
            return c;
        }

        WWW(string url, HttpContent content, Dictionary<string, string> headers)
        {
            this.url = url;
            startFrame = Time.frameCount;
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || !(uri.IsLoopback || uri.IsFile))
            {
                err = "Cannot connect to destination host (only the loopback address is reachable here)";
                task = Task.CompletedTask;
                return;
            }
            if (uri.IsFile)
            {
                try { body = File.ReadAllBytes(uri.LocalPath); } catch (Exception e) { err = e.Message; }
                task = Task.CompletedTask;
                return;
            }
            var req = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, uri) { Content = content };
            if (headers != null)
                foreach (var h in headers)
                    if (h.Key != "Content-Type") req.Headers.TryAddWithoutValidation(h.Key, h.Value);
            task = Send(req);
            lock (pending) pending.Add(task);
        }

        async Task Send(HttpRequestMessage req)
        {
            try
            {
                using (HttpResponseMessage r = await client.SendAsync(req).ConfigureAwait(false))
                {
                    body = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    foreach (var h in r.Headers.Concat(r.Content.Headers)) headersIn[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                    if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e) { err = e.InnerException?.Message ?? e.Message; }
        }

        internal static void WaitForPending()
        {
            Task[] all;
            lock (pending) { all = pending.ToArray(); pending.Clear(); }
            if (all.Length > 0) Task.WaitAll(all, TimeSpan.FromSeconds(60));
        }

        // Asset bundles are not downloaded: the bundle serves files from Resources/ (see AssetBundle).
        public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, version, 0); }
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            return new WWW { url = url, body = new byte[0], bundle = AssetBundle.FromPath(url) };
        }
        WWW() { task = Task.CompletedTask; startFrame = Time.frameCount; }

        public bool isDone { get { return task.IsCompleted && Time.frameCount > startFrame; } }
        /// <summary>
        /// The stub's progress and uploadProgress are only ever 0 or 1, jumping to 1 when isDone
        /// turns true; Unity reports fractional progress while a transfer runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public float uploadProgress { get { return isDone ? 1f : 0f; } }
        public int bytesDownloaded { get { return isDone && body != null ? body.Length : 0; } }
        public string error { get { return isDone ? err : null; } }
        public byte[] bytes { get { return isDone && body != null ? body : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Dictionary<string, string> responseHeaders { get { return isDone ? headersIn : new Dictionary<string, string>(); } }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.name = Path.GetFileNameWithoutExtension(url ?? ""); return t; } }
        public Texture2D textureNonReadable { get { return texture; } }
        /// <summary>
        /// The clip is empty and carries only the URL's file name, whereas Unity builds the clip
        /// from the downloaded audio data.
        /// </summary>
        public AudioClip audioClip { get { return new AudioClip { name = Path.GetFileNameWithoutExtension(url ?? "") }; } }
        public AssetBundle assetBundle { get { return bundle ?? (isDone && err == null ? bundle = AssetBundle.FromPath(url) : null); } }
        public ThreadPriority threadPriority { get; set; }
        /// <summary>
        /// The body is empty, so the texture passed in is left unchanged; Unity replaces its
        /// contents with the image from the downloaded bytes.
        /// </summary>
        public void LoadImageIntoTexture(Texture2D tex) { }
        public void Dispose() { }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
        /// <summary>
        /// The encoding argument is ignored and WebUtility.UrlEncode always encodes as UTF-8,
        /// whereas Unity escapes with the encoding it is given.
        /// </summary>
        public static string EscapeURL(string s, Encoding e) { return WebUtility.UrlEncode(s); }
        public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
        public static string UnEscapeURL(string s, Encoding e) { return WebUtility.UrlDecode(s); }
    }
}
