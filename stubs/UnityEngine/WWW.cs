// Stand-in for UnityEngine.WWW: a real HTTP GET, or POST with a form, fetched at once when it is
// made, so runs repeat exactly. A file:// address reads the file. ServerOverride sends every request to one server on this
// machine, keeping the path. error is null on success.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        /// <summary>Base address such as "http://127.0.0.1:5000" that every request goes to, or null.</summary>
        public static string ServerOverride = null;

        private static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(15) };

        public readonly string url;
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public bool isDone { get; private set; }

        public WWW(string url) : this(url, (WWWForm)null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    bytes = File.ReadAllBytes(uri.LocalPath);
                    isDone = true;
                    return;
                }
                HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, Redirect(url));
                if (form != null)
                    request.Content = new StringContent(form.Encoded(), System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
                using (HttpResponseMessage response = client.Send(request))
                {
                    MemoryStream ms = new MemoryStream();
                    response.Content.ReadAsStream().CopyTo(ms);
                    bytes = ms.ToArray();
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                bytes = new byte[0];
            }
            isDone = true;
        }

        private static string Redirect(string address)
        {
            if (string.IsNullOrEmpty(ServerOverride))
                return address;
            Uri uri = new Uri(address);
            return ServerOverride.TrimEnd('/') + uri.PathAndQuery;
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            get { return bytes.Length > 0 ? new Texture2D(bytes) : null; }
        }

        public AssetBundle assetBundle
        {
            get { return error == null && bytes.Length > 0 ? new AssetBundle(Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath), bytes) : null; }
        }

        public void Dispose()
        {
        }
    }
}
