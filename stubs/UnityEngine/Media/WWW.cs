// Stand-in for the game engine's WWW download: written from the callers. Requests are real: http(s) through
// System.Net.Http, file:// (and plain paths) from disk, both on a background task; the results are read
// once isDone is true, as the callers poll it each frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
    /// <summary>
    /// The constructor starts the request, and a background task fills the private fields. Every
    /// reader checks the volatile _isDone flag, which Fetch sets last in its finally block, before
    /// it trusts bytes, error or headers. Callers therefore poll isDone, or yield the object until
    /// keepWaiting turns false.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_client = new HttpClient();

        private readonly string _url;
        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private volatile bool _isDone;
        private long _received;
        private long _expected = -1;
        private byte[] _bytes;
        private string _error;
        private Dictionary<string, string> _responseHeaders = new Dictionary<string, string>();
        private Texture2D _texture;

        public WWW(string url)
            : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            _url = url;
            Task.Run(() => Fetch(postData, headers));
        }

        public string url
        {
            get { return _url; }
        }

        public bool isDone
        {
            get { return _isDone; }
        }

        public override bool keepWaiting
        {
            get { return !_isDone; }
        }

        public float progress
        {
            get
            {
                if (_isDone)
                {
                    return 1f;
                }
                long expected = Interlocked.Read(ref _expected);
                return expected > 0 ? Math.Min(1f, (float)Interlocked.Read(ref _received) / expected) : 0f;
            }
        }

        /// <summary>Null while loading and when the request worked.</summary>
        public string error
        {
            get { return _isDone ? _error : null; }
        }

        public byte[] bytes
        {
            get { return _isDone && _bytes != null ? _bytes : new byte[0]; }
        }

        public string text
        {
            get
            {
                if (!_isDone || _bytes == null)
                {
                    return string.Empty;
                }
                using (var reader = new StreamReader(new MemoryStream(_bytes), Encoding.UTF8, true))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>Header names upper-cased; "STATUS" holds the status line.</summary>
        public Dictionary<string, string> responseHeaders
        {
            get { return _isDone ? _responseHeaders : new Dictionary<string, string>(); }
        }

        /// <summary>The downloaded image; a blank 8x8 texture when the data is no image the stand-in can read.</summary>
        public Texture2D texture
        {
            get
            {
                if (_texture == null)
                {
                    // The texture is built once and cached here, while the engine's texture
                    // property makes a new Texture2D on each read.
                    _texture = MakeTexture();
                }
                return _texture;
            }
        }

        public Texture2D textureNonReadable
        {
            // The engine's non-readable texture cannot be read back by scripts, but here it is an
            // ordinary readable texture, built again on each read.
            get { return MakeTexture(); }
        }

        private Texture2D MakeTexture()
        {
            var t = new Texture2D(8, 8);
            if (_isDone && _bytes != null)
            {
                t.LoadImage(_bytes);
            }
            t.name = Path.GetFileNameWithoutExtension(LocalName);
            return t;
        }

        public AudioClip GetAudioClip(bool threeD)
        {
            return GetAudioClip(threeD, false, AudioType.UNKNOWN);
        }

        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            return GetAudioClip(threeD, stream, AudioType.UNKNOWN);
        }

        /// <summary>The downloaded sound; an empty clip while loading or when it cannot be read.</summary>
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            string clipName = Path.GetFileNameWithoutExtension(LocalName);
            AudioClip clip = _isDone ? AudioDecoder.Decode(clipName, _bytes, audioType) : null;
            return clip ?? new AudioClip(clipName, 0, 1, 44100, new float[0]);
        }

        /// <summary>The downloaded movie; its sound track (when it can be read) gives its duration.</summary>
        public MovieTexture movie
        {
            get
            {
                string movieName = Path.GetFileNameWithoutExtension(LocalName);
                AudioClip track = _isDone ? AudioDecoder.Decode(movieName, _bytes, AudioType.OGGVORBIS) : null;
                return new MovieTexture(movieName, track ?? new AudioClip(movieName, 0, 1, 44100, new float[0]));
            }
        }

        /// <summary>Null, as the engine gives for data it cannot read as a bundle: the stand-in reads no bundle format.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (_isDone && _error == null)
                {
                    Debug.LogError("Failed to read data for the AssetBundle '" + Path.GetFileName(LocalName) + "'.");
                }
                return null;
            }
        }

        private string LocalName
        {
            get
            {
                Uri uri;
                if (Uri.TryCreate(_url, UriKind.Absolute, out uri))
                {
                    return Uri.UnescapeDataString(uri.AbsolutePath);
                }
                return _url ?? string.Empty;
            }
        }

        /// <summary>No cache here: the bundle is downloaded each time.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        public static string EscapeURL(string s, Encoding e)
        {
            return HttpUtility.UrlEncode(s, e);
        }

        public static string UnEscapeURL(string s, Encoding e)
        {
            return HttpUtility.UrlDecode(s, e);
        }

        public void Dispose()
        {
            _cancel.Cancel();
        }

        private async Task Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                Uri uri;
                if (!Uri.TryCreate(_url, UriKind.Absolute, out uri))
                {
                    _error = "Malformed URL";
                }
                else if (uri.IsFile)
                {
                    FetchFile(LocalFilePath(_url));
                }
                else if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                {
                    await FetchHttp(uri, postData, headers);
                }
                else
                {
                    _error = "Unsupported URL";
                }
            }
            catch (OperationCanceledException)
            {
                _error = "Request aborted";
            }
            catch (Exception e)
            {
                _error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            finally
            {
                _isDone = true;
            }
        }

        /// <summary>The path after "file://", unescaped: "file:///tmp/a" and "file:////tmp/a" both give "/tmp/a", "file:///C:/a" gives "C:/a".</summary>
        private static string LocalFilePath(string fileUrl)
        {
            string path = Uri.UnescapeDataString(fileUrl.Substring("file://".Length));
            while (path.StartsWith("//", StringComparison.Ordinal))
            {
                path = path.Substring(1);
            }
            if (path.Length > 2 && path[0] == '/' && path[2] == ':')
            {
                path = path.Substring(1);
            }
            return path;
        }

        private void FetchFile(string path)
        {
            if (!File.Exists(path))
            {
                _error = "Couldn't open file " + path;
                return;
            }
            byte[] data = File.ReadAllBytes(path);
            Interlocked.Exchange(ref _expected, data.Length);
            Interlocked.Exchange(ref _received, data.Length);
            _bytes = data;
        }

        private async Task FetchHttp(Uri uri, byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                    {
                        request.Content.Headers.Remove(h.Key);
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
            }
            using (HttpResponseMessage response = await s_client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, _cancel.Token))
            {
                var received = new Dictionary<string, string>();
                received["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                foreach (var h in response.Headers.Concat(response.Content.Headers))
                {
                    received[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                }
                _responseHeaders = received;
                if (response.Content.Headers.ContentLength.HasValue)
                {
                    Interlocked.Exchange(ref _expected, response.Content.Headers.ContentLength.Value);
                }
                var body = new MemoryStream();
                using (Stream stream = await response.Content.ReadAsStreamAsync(_cancel.Token))
                {
                    var buffer = new byte[81920];
                    int n;
                    while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, _cancel.Token)) > 0)
                    {
                        body.Write(buffer, 0, n);
                        Interlocked.Add(ref _received, n);
                    }
                }
                _bytes = body.ToArray();
                if (!response.IsSuccessStatusCode)
                {
                    _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
        }
    }
}
