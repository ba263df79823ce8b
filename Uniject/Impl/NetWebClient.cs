/*
 * An IWebClient over BestHTTP that starts its request inside the constructor. A URL alone sends a
 * GET. With post data it sends a POST, and null post data falls back to a GET that carries the
 * headers. Proxy settings are read from preferences before each send. The library's callbacks
 * update Progress, then fill Bytes and ResponseHeaders on success or Error on failure. They then
 * raise the matching event, complete CompletionTask with this client and finally set IsDone.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using BestHTTP;
using BestHTTP.Authentication;
using QuaviTix;
using QuaviTix.Extensions;
using QuaviTix.Tasks;


namespace Uniject.Impl
{
    public class NetWebClient: IWebClient
    {
        private readonly string _url;
        private readonly IPreferences _preferences;
        private readonly ILogger _logger;
        private HTTPRequest _request;
        private byte[] _bytes = new byte[0];
        private readonly Dictionary<string, string> _responseHeaders = new Dictionary<string, string>();
        /// <summary>
        /// Completes with this client on both success and failure; a failure is reported through
        /// Error and OnFailure, not as a faulted task.
        /// </summary>
        private readonly TaskCompletionSource<IWebClient> _tcs = new TaskCompletionSource<IWebClient>();

        /// <summary>
        /// Starts no request and leaves _url null.
        /// </summary>
        public NetWebClient(IPreferences preferences, ILogger logger)
        {
            _preferences = preferences;
            _logger = logger;
        }

        /// <summary>
        /// Because the request starts inside the constructor, OnStart is raised before the caller
        /// can attach handlers to this object.
        /// </summary>
        public NetWebClient(string url, IPreferences preferences, ILogger logger) : this(preferences, logger)
        {
            _url = url;
            StartDownload();
        }

        public NetWebClient(string url, byte[] postData, Dictionary<string, string> headers, IPreferences preferences, ILogger logger) : this(preferences, logger)
        {
            _url = url;
            StartUpload(postData, headers);
        }

        public event EventHandler<WebClientArgs> OnStart;
        public event EventHandler<WebClientArgs> OnSuccess;
        public event EventHandler<WebClientArgs> OnFailure;

        public bool IsDone { get; private set; }
        public string Error { get; private set; }
        public ITexture2D Texture { get; private set; }
        public ITexture2D NonReadableTexture { get; private set; }
        public IAudioClip AudioClip { get; private set; }
        public string Text { get; private set; }
        public IMovieTexture Movie { get; private set; }
        public IAssetBundle AssetBundle { get; private set; }
        /// <summary>
        /// Starts as an empty array and stays empty on failure or when the response carries no
        /// data.
        /// </summary>
        public byte[] Bytes { get { return _bytes; } }
        public float Progress { get; private set; }

        public Dictionary<string, string> ResponseHeaders
        {
            get { return _responseHeaders; }
        }

        public Task<IWebClient> CompletionTask
        {
            get
            {
                return _tcs.Task;
            }
        }

        private void StartDownload (Dictionary<string, string> headers = null)
        {
            _logger.Debug("GET " + _url + " at " + DateTime.Now.ToLongTimeString());
            // new Uri throws UriFormatException for a malformed or relative address, before any
            // event is raised.
            _request = new HTTPRequest(new Uri(_url), OnFinished) { OnProgress = OnProgress };
            SetProxy(_request);
            if (headers != null)
            {
                AddHeaders (_request, headers);
            }
            OnStart.RaiseEvent (this, new WebClientArgs{ Url = _url });
            _request.Send ();
        }

        private void OnFinished (HTTPRequest originalRequest, HTTPResponse response)
        {
            // Success needs both a response and IsSuccess. A null response is reported as a
            // timeout with status 0, giving Error "(0): No response (timed out)". A 404 gives
            // "(404): " followed by the response message.
            if (response != null && response.IsSuccess)
            {
                if (response.Data != null)
                {
                    _bytes = response.Data;
                }

                SetHeaders(response.Headers);
                OnSuccess.RaiseEvent (this, new WebClientArgs{ Url = _url });
            }
            else
            {
                var message = (response == null) ? "No response (timed out)" : response.Message;
                var statusCode = (response == null) ? 0 : response.StatusCode;
                _logger.Error(_url + " Failure: " + message);
                Error = string.Format ("({0}): {1}", statusCode, message);
                OnFailure.RaiseEvent (this, new WebClientArgs{ Url = _url, Error = message });
            }
            // The task completes before IsDone is set, so code run from the task's completion may
            // still see IsDone as false.
            _tcs.SetResult(this);
            IsDone = true;
        }

        private void SetHeaders(Dictionary<string, List<string>> headers)
        {
            foreach (var header in headers)
            {
                // BestHTTP gives headers as string lists so need to make it backwards compatible
                _responseHeaders.Add(header.Key, string.Join(",", header.Value.ToArray()));
            }
        }

        private void OnProgress (HTTPRequest originalRequest, int downloaded, int downloadLength)
        {
			// 250 of 1000 bytes gives 0.25. An unknown or zero length gives 0 rather than dividing
			// by zero.
			Progress = downloadLength > 0 ? (float)downloaded / (float)downloadLength : 0f;
        }

        private void SetProxy(HTTPRequest httpRequest)
        {
            if (_preferences.HasKey("WebProxy"))
            {
                var proxyAddress = _preferences.GetString("WebProxy");
                if (!string.IsNullOrEmpty(proxyAddress))
                {
                    if (!proxyAddress.StartsWith("http"))
                    {
                        proxyAddress = "http://" + proxyAddress;
                    }
                    _logger.Debug("Using web proxy: " + proxyAddress);
                    var proxy = new HTTPProxy(new Uri(proxyAddress));
                    var proxyUser = _preferences.GetString("ProxyUser");
                    // Credentials are attached only when a user name is set; the password is used
                    // as stored, even if empty.
                    if (!string.IsNullOrEmpty(proxyUser))
                    {
                        var proxyPassword = _preferences.GetString("ProxyPassword");
                        proxy.Credentials = new Credentials(proxyUser, proxyPassword);
                    }
                    httpRequest.Proxy = proxy;
                }
            }
        }

        private void StartUpload (byte[] postData, Dictionary<string, string> headers)
        {
            // null post data sends a GET with the headers; any other data, including an empty
            // array, sends a POST.
            if (postData == null)
            {
                StartDownload(headers);
            }
            else
            {
                _logger.Debug ("POST " + _url + " at " + DateTime.Now.ToLongTimeString ());
                _request = new HTTPRequest (new Uri (_url), HTTPMethods.Post, OnFinished) {
                    OnProgress = OnProgress,
                    RawData = postData
                };
                SetProxy(_request);
                AddHeaders (_request, headers);
                OnStart.RaiseEvent (this, new WebClientArgs{ Url = _url });
                _request.Send ();
            }
        }

        private static void AddHeaders (HTTPRequest httpRequest, Dictionary<string, string> headers)
        {
            foreach (KeyValuePair<string,string> kvp in headers) {
                httpRequest.AddHeader (kvp.Key, kvp.Value);
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Releases the request and clears the reference, so a repeated call does nothing. It
        /// neither completes the task nor sets IsDone.
        /// </summary>
        public void Dispose ()
        {
            if (_request != null)
            {
                _request.Dispose();
                _request = null;
            }
        }

        #endregion
    }
	
}
