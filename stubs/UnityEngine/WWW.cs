// Stand-in for Unity's engine (UnityEngine): WWW (a real HTTP request done in the background) and WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        static readonly List<Task> local = new List<Task>();   // the requests to this machine not yet answered

        readonly Task task;
        byte[] body;
        string failure;
        Dictionary<string, string> headers;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        // GET without postData, else POST; runs on a background task until isDone.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) request.Content = new ByteArrayContent(postData);
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            task = Task.Run(() => Send(request));
            if (request.RequestUri.IsLoopback)
                lock (local) local.Add(task);
        }

        // The answers of this machine's servers, which come within a frame's time in the player, come before the next
        // frame here too, however fast the host runs its frames (at most 10 s of real time).
        internal static void Settle()
        {
            Task[] waiting;
            lock (local)
            {
                waiting = local.ToArray();
                local.Clear();
            }
            Task.WaitAll(waiting, 10000);
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    byte[] data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    Dictionary<string, string> h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    string status = "HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    h["STATUS"] = status;
                    foreach (var p in response.Headers) h[p.Key.ToUpperInvariant()] = string.Join(", ", p.Value);
                    foreach (var p in response.Content.Headers) h[p.Key.ToUpperInvariant()] = string.Join(", ", p.Value);
                    body = data;
                    headers = h;
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                body = new byte[0];
                headers = new Dictionary<string, string>();
                failure = e is TaskCanceledException ? "Request timeout" : e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        public bool isDone { get { return task.IsCompleted; } }
        public string error { get { return isDone ? failure : null; } }
        public byte[] bytes { get { return isDone ? body : new byte[0]; } }
        public string text { get { return isDone ? new StreamReader(new MemoryStream(body), Encoding.UTF8, true).ReadToEnd() : ""; } }
        public Dictionary<string, string> responseHeaders { get { return isDone ? headers : new Dictionary<string, string>(); } }

        // The downloaded bytes as a texture (nothing is decoded).
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                t.LoadImage(bytes);
                return t;
            }
        }
    }

    public class WWWForm
    {
        readonly StringBuilder fields = new StringBuilder();

        internal Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }

        internal byte[] data { get { return Encoding.UTF8.GetBytes(fields.ToString()); } }

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0) fields.Append('&');
            fields.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }
}
