// Stands in for the Unity engine: WWW, a download in the background. It reads file:// URLs and http(s)
// on this machine (loopback) only; anything else ends with an error. Coroutines that yield it resume
// once it is done.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient _http = new HttpClient();
        readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        readonly string _url;
        volatile bool _isDone;
        volatile float _progress;
        byte[] _bytes;
        string _error;
        AssetBundle _assetBundle;

        public WWW(string url) : this(url, null) { }

        WWW(string url, string cacheFile)
        {
            _url = url;
            Task.Run(() => Fetch(cacheFile));
        }

        public bool isDone { get { return _isDone; } }
        public float progress { get { return _isDone ? 1f : _progress; } }
        public string error { get { return _isDone ? _error : null; } }
        public byte[] bytes { get { return _isDone && _error == null ? _bytes : new byte[0]; } }

        // A texture of the downloaded image's size, named by the URL; the pixels are not decoded.
        public Texture2D texture { get { return Texture2D.FromImage(_url, bytes); } }

        public AssetBundle assetBundle
        {
            get
            {
                if (_assetBundle == null && _isDone && _error == null) _assetBundle = AssetBundle.CreateFromMemoryImmediate(_bytes);
                return _assetBundle;
            }
        }

        // Reads the bundle from the cache when this version was downloaded before; else downloads and keeps it.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url, Caching.FileFor(url, version));
        }

        async Task Fetch(string cacheFile)
        {
            try
            {
                if (cacheFile != null && File.Exists(cacheFile))
                {
                    _bytes = File.ReadAllBytes(cacheFile);
                    return;
                }
                var uri = new Uri(_url);
                if (uri.IsFile)
                {
                    _bytes = File.ReadAllBytes(uri.LocalPath);
                }
                else if ((uri.Scheme == "http" || uri.Scheme == "https") && IsLoopback(uri))
                {
                    using (HttpResponseMessage response = await _http.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, _cancel.Token))
                    {
                        if (!response.IsSuccessStatusCode)
                        {
                            _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                            return;
                        }
                        long length = response.Content.Headers.ContentLength ?? -1;
                        using (Stream body = await response.Content.ReadAsStreamAsync(_cancel.Token))
                        using (var data = new MemoryStream())
                        {
                            var buffer = new byte[65536];
                            int read;
                            while ((read = await body.ReadAsync(buffer, 0, buffer.Length, _cancel.Token)) > 0)
                            {
                                data.Write(buffer, 0, read);
                                if (length > 0) _progress = (float)data.Length / length;
                            }
                            _bytes = data.ToArray();
                        }
                    }
                }
                else
                {
                    _error = "Couldn't resolve host '" + uri.Host + "': the stand-in reads file:// and this machine only";
                    return;
                }
                if (cacheFile != null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
                    File.WriteAllBytes(cacheFile, _bytes);
                }
            }
            catch (Exception e)
            {
                _error = e is OperationCanceledException ? "Aborted" : e.Message;
            }
            finally
            {
                _isDone = true;
            }
        }

        static bool IsLoopback(Uri uri)
        {
            IPAddress address;
            if (uri.IsLoopback) return true;
            return IPAddress.TryParse(uri.Host, out address) && IPAddress.IsLoopback(address);
        }

        public void Dispose() { _cancel.Cancel(); }
    }

    // The engine's cache of downloaded bundles: a folder under Application.temporaryCachePath.
    public static class Caching
    {
        static string Folder { get { return Path.Combine(Application.temporaryCachePath, "Bundles"); } }

        internal static string FileFor(string url, int version)
        {
            byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(url));
            return Path.Combine(Folder, Convert.ToHexString(hash) + "_" + version);
        }

        public static bool IsVersionCached(string url, int version) { return File.Exists(FileFor(url, version)); }

        /// <summary>
        /// Always returns true here, and a folder that cannot be removed makes Directory.Delete
        /// throw, unlike Unity, whose CleanCache returns false when the cache is in use.
        /// </summary>
        public static bool CleanCache()
        {
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            return true;
        }
    }
}
