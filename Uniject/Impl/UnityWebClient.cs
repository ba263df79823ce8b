/*
 * Wraps a Unity WWW request as an IWebClient that reports through events and a completion task.
 * Each constructor starts the WWW, then Setup names the supplied game object, creates the task
 * source and attaches a WWWPoller component that checks the request every frame. The poller raises
 * OnStart on its first frame and fails a request whose progress stops changing for longer than the
 * timeout. Otherwise it raises OnSuccess or OnFailure once the WWW is done. In every case the task
 * completes with the client itself, so callers read Error to tell the outcomes apart. Dispose
 * hands the WWW to the poller, which releases it only once the download has finished.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.Extensions;
using QuaviTix.Tasks;
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    public class UnityWebClient : IDisposable, IWebClient
    {
        private readonly string _url;
        /// <summary>
        /// Seconds without any change in progress, as measured by the poller, before the request is
        /// failed. It is not a limit on total duration.
        /// </summary>
        private float _timeout;
        private WWW _www;
        /// <summary>
        /// When true, every content accessor except AssetBundle returns null; only the constructor
        /// that takes a WWW can set it.
        /// </summary>
        private readonly bool _isAssetBundleClient;
        private TaskCompletionSource<IWebClient> _tcs;
        private WWWPoller _poller;
        /// <summary>
        /// When true, the game object survives scene loads and is destroyed after a finish with
        /// success or failure, though not after a timeout.
        /// </summary>
        private bool _selfCleanup;
        /// <summary>
        /// Set only by the poller on timeout. A non-null value overrides the WWW's own error and
        /// makes IsDone true.
        /// </summary>
        private string _error;

        public event EventHandler<WebClientArgs> OnStart;
        public event EventHandler<WebClientArgs> OnSuccess;
        public event EventHandler<WebClientArgs> OnFailure;

        public UnityWebClient(GameObjectBase gameObject, string url, float timeout, bool selfCleanup = false)
        {
            _url = url;
            _timeout = timeout;
            _www = new WWW(url);
            Setup(gameObject, selfCleanup);
        }

        public UnityWebClient(GameObjectBase gameObject, WWW www, bool isAssetBundleClient, float timeout, bool selfCleanup = false)
        {
            _url = www.url;
            _timeout = timeout;
            _www = www;
            _isAssetBundleClient = isAssetBundleClient;
            Setup(gameObject, selfCleanup);
        }

        public UnityWebClient(GameObjectBase gameObject, string url, byte[] postData, Dictionary<string, string> headers, float timeout, bool selfCleanup = false)
        {
            _url = url;
            _timeout = timeout;
            
            // With neither post data nor headers, the plain WWW(url) constructor is used;
            // supplying either one selects the overload that takes post data and headers.
            _www = postData == null && headers == null
                       ? new WWW(url)
                       : new WWW(url, postData, headers);

            Setup(gameObject, selfCleanup);
        }

        protected void Setup(GameObjectBase gameObject, bool selfCleanup)
        {
            // The "(new)" label stays only until the poller's first frame replaces it with
            // progress text.
            gameObject.Name = "Web: (new) " + _www.url;
            _tcs = new TaskCompletionSource<IWebClient>();
            _poller = new WWWPoller(gameObject, this);
            _selfCleanup = selfCleanup;

            // Keeps the game object across scene loads, so the poller keeps running and can
            // destroy it after finishing.
            if (selfCleanup)
            {
                gameObject.DontDestroyOnLoad();
            }
        }

        private WebClientArgs GetEventArgs()
        {
            return new WebClientArgs
            {
                Error = Error,
                Url = _url
            };
        }

        /// <summary>
        /// Runs only once, because _www is null afterwards. The poller keeps its own reference to
        /// the WWW, so clearing the field here does not stop the poller from disposing the WWW
        /// later. Once the field is cleared, Error falls back to the timeout message or null, and
        /// Progress falls back to 0.
        /// </summary>
        public void Dispose()
        {
            if (_www == null) return;
            _www = null;

            if (_poller != null)
            {
                _poller.Cleanup();
                _poller = null;
            }
        }

        /// <summary>
        /// True once the WWW finishes or once a timeout has stored an error, so a timed-out request
        /// counts as done even while the WWW is still running.
        /// </summary>
        public bool IsDone
        {
            get
            {
                return _www.isDone || _error != null;
            }
        }

        public Task<IWebClient> CompletionTask
        {
            get
            {
                return _tcs.Task;
            }
        }

        /// <summary>
        /// The timeout message takes precedence over any WWW error; null means no error has been
        /// seen.
        /// </summary>
        public string Error
        {
            get
            {
                if (_error != null) return _error;
                return _www != null ? _www.error : null;
            }
        }

        public ITexture2D Texture
        {
            get
            {
                return _isAssetBundleClient ? null : new UnityTexture2D(_www.texture);
            }
        }

        public ITexture2D NonReadableTexture
        {
            get
            {
                return _isAssetBundleClient ? null : new UnityTexture2D(_www.textureNonReadable);
            }
        }

        public IAudioClip AudioClip
        {
            get
            {
                return _isAssetBundleClient ? null : new UnityAudioClip(_www.GetAudioClip(false, false));
            }
        }

        /// <summary>
        /// Requests the body as a streamed Ogg Vorbis clip. If that clip has no samples and is not
        /// ready to play, the movie's own audio clip is used instead, and the chosen clip is
        /// wrapped together with the movie.
        /// </summary>
        public IMovieTexture Movie
        {
            get
            {
                if (_isAssetBundleClient) return null;

                var clip = _www.GetAudioClip(false, true, AudioType.OGGVORBIS);
                var movie = _www.movie;

                if (clip.samples == 0 && !clip.isReadyToPlay) clip = movie.audioClip;

                return new UnityMovieTexture(movie, clip) ;
            }
        }

        public string Text
        {
            get
            {
                return _isAssetBundleClient ? null : _www.text;
            }
        }

        /// <summary>
        /// Unlike the other accessors, this one ignores _isAssetBundleClient and reads the WWW's
        /// asset bundle for any client.
        /// </summary>
        public IAssetBundle AssetBundle
        {
            get { return new UnityAssetBundle(_www.assetBundle); }
        }

        public byte[] Bytes
        {
            get
            {
                return _isAssetBundleClient ? null : _www.bytes;
            }
        }

        public float Progress
        {
            get
            {
                return 
                    _www != null
                    ? _www.progress 
                    : 0f;
            }
        }

        /// <summary>
        /// Headers are returned only after a finished request with no error. Otherwise, including
        /// after Dispose, a new empty dictionary is returned, never null.
        /// </summary>
        public Dictionary<string, string> ResponseHeaders
        {
            get
            {
                return _www != null && _www.isDone && string.IsNullOrEmpty(Error)
                           ? _www.responseHeaders
                           : new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Per-frame component that drives the request's lifecycle. It runs in normal mode until
        /// Cleanup switches it to waiting for the WWW to finish before disposal.
        /// </summary>
        protected class WWWPoller : ComponentBase
        {
            protected UnityWebClient _webClient;
            protected float _startTime;
            protected float _progressTime;
            protected float _lastProgress;
            /// <summary>
            /// Captured at construction, so cleanup can still reach the WWW after the client clears
            /// its own field.
            /// </summary>
            private WWW _www;
            private bool _calledDispose;
            private bool _cleanupMode;
            private bool _started;
            protected bool _disposed;

            public WWWPoller(GameObjectBase gameObject, UnityWebClient uwc) : base(gameObject)
            {
                _webClient = uwc;
                _www = uwc._www;
                // Both clocks start at construction, so the timeout counts from when the request
                // was created even if no progress ever arrives.
                _progressTime = _startTime = Time.time;
            }

            protected override void Update()
            {
                if (_cleanupMode)
                {
                    CleanupUpdate();
                }
                else
                {
                    NormalUpdate();
                }
            }

            protected void NormalUpdate()
            {
                // OnStart fires once, on the first update rather than in the constructor, so
                // handlers attached after construction but before that frame still receive it.
                if (!_started)
                {
                    _webClient.OnStart.RaiseEvent(this, _webClient.GetEventArgs());
                    _started = true;
                }

                var progress = _webClient._www.progress;

                // Measured before _progressTime is refreshed below, so a frame that sees new
                // progress still uses the gap since the previous change.
                var timeSinceLastProgress = Time.time - _progressTime;

                var staleText = timeSinceLastProgress > 2f
                                    ? " stale " + timeSinceLastProgress + "s"
                                    : string.Empty;

                // Elapsed time is rounded to two decimals and progress to a whole percent.
                // Example: a request started at 10.0s, now at 13.456s with progress 0.374 and no
                // stale text, gives "Web(37%): 3.46s " followed by the URL.
                GameObject.Name = string.Format("Web({2}%): {1}s{3} {0}", _www.url, Mathf.Round((Time.time - _startTime)*100)/100, Mathf.Round(progress*100), staleText);

                if (progress != _lastProgress)
                {
                    _progressTime = Time.time;
                    _lastProgress = progress;
                }

                // Timeout is checked before completion, so a request stalled past the limit fails
                // even if it would have finished on this frame. Example: with a timeout of 10,
                // last change at 5.0s and now 15.5s, 10.5 > 10 and the request fails.
                if (timeSinceLastProgress > _webClient._timeout)
                {
                    TimeoutRequest();
                }
                else if (_webClient.IsDone)
                {
                    FinishRequest();
                }
            }

            private void TimeoutRequest()
            {
                GameObject.Name = "Web (stalled): " + _www.url;
                // Storing the message makes the client's Error and IsDone report the timeout from
                // now on.
                _webClient._error = "The request timed out after " + _webClient._timeout + " seconds";
                Enabled = false;

                _webClient.OnFailure.RaiseEvent(this, _webClient.GetEventArgs());

                // The task completes with the client even on timeout; the guard keeps it from
                // being completed a second time.
                if (!_webClient._tcs.Task.IsCompleted) _webClient._tcs.SetResult(_webClient);
            }

            private void FinishRequest()
            {
                GameObject.Name = "Web (finished): " + _www.url;
                Enabled = false;

                // Success versus failure is decided only by whether Error is empty.
                if (!string.IsNullOrEmpty(_webClient.Error))
                {
                    _webClient.OnFailure.RaiseEvent(this, _webClient.GetEventArgs());
                }
                else
                {
                    _webClient.OnSuccess.RaiseEvent(this, _webClient.GetEventArgs());
                }

                if (!_webClient._tcs.Task.IsCompleted) _webClient._tcs.SetResult(_webClient);

                // Self-cleaning clients schedule destruction of the game object; others wait for
                // the client's Dispose.
                if (_webClient._selfCleanup)
                {
                    GameObject.Destroy(5f);
                }
            }

            /// <summary>
            /// Called from the client's Dispose. A finished WWW is released now along with the
            /// poller. An unfinished one is left running and watched until it completes, so it is
            /// not disposed mid-download.
            /// </summary>
            public void Cleanup()
            {
                if (_www.isDone)
                {
                    DisposeWWW();
                    Dispose();
                }
                else
                {
                    EnterCleanupMode();
                }
            }

            protected void EnterCleanupMode()
            {
                // Re-enabled because finishing or timing out turned the component off, and the
                // wait needs Update calls again.
                Enabled = true;
                _cleanupMode = true;
                GameObject.Name = "Web (anti-hang): " + _www.url;
            }

            protected void CleanupUpdate()
            {
                GameObject.Name = string.Format("Web (anti-hang): {0}s {1}", Mathf.Round((Time.time - _startTime)*100)/100, _www.url);

                if (!_www.isDone) return;
                DisposeWWW();
                Dispose();
            }

            /// <summary>
            /// Both the immediate cleanup path and CleanupUpdate end here, and the flag stops a
            /// second destroy.
            /// </summary>
            public override void Dispose()
            {
                if (_disposed) return;
                _disposed = true;
                GameObject.Destroy();
                base.Dispose();
            }

            private void DisposeWWW()
            {
                if (!_calledDispose)
                {
                    _calledDispose = true;
                    _www.Dispose();
                }
            }
        }
    }
}
