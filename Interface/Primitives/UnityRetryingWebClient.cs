/*
 * Retries a web request by creating a fresh client from the factory for each attempt and chaining
 * that client's completion to AttemptFinished. AttemptFinished either completes the shared task,
 * schedules the next StartAttempt through the delay handler, or gives up. _attempts counts
 * attempts started and drives both the once-only OnStart and the backoff delay. Result properties
 * read straight from the current client, so they reflect the attempt that ran last. Disposing sets
 * a flag that turns later completions and scheduled retries into no-ops.
 */
using System;
using System.Collections.Generic;
using QuaviTix.Tasks;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// A web call that is tried again when it fails: up to <see cref="MaxAttempts"/> attempts, the
    /// wait before each retry doubling from one second. OnStart is raised when the first attempt
    /// starts, OnRetry before each retry, and OnSuccess or OnFailure once at the end; the
    /// completion task then gives this client, whose results are those of the last attempt.
    /// </summary>
    public class UnityRetryingWebClient : IRetryingWebClient, IDisposable
    {
        /// <summary>
        /// Counts the first attempt too, so at most two retries follow it.
        /// </summary>
        private const int MaxAttempts = 3;
        private const float FirstRetryDelaySeconds = 1f;

        private readonly IWebClientFactory _webClientFactory;
        private readonly IDelayHandler _delayHandler;
        private readonly string _url;
        private readonly byte[] _postData;
        private readonly Dictionary<string, string> _headers;
        private readonly CallFlags _callFlags;
        /// <summary>
        /// Completed once, with this wrapper as its result, either on success or after the last
        /// failed attempt.
        /// </summary>
        private readonly TaskCompletionSource<IWebClient> _tcs = new TaskCompletionSource<IWebClient>();
        private IWebClient _webClient;
        private int _attempts;
        private bool _disposed;

        public UnityRetryingWebClient(IWebClientFactory webClientFactory, IDelayHandler delayHandler, string url, byte[] postData, Dictionary<string, string> headers, CallFlags callFlags)
        {
            _webClientFactory = webClientFactory;
            _delayHandler = delayHandler;
            _url = url;
            _postData = postData;
            _headers = headers;
            _callFlags = callFlags;
            StartAttempt();
        }

        public event EventHandler<WebClientArgs> OnStart;
        public event EventHandler<WebClientArgs> OnSuccess;
        public event EventHandler<WebClientArgs> OnFailure;
        public event EventHandler<WebClientArgs> OnRetry;

        private void StartAttempt()
        {
            if (_disposed)
                return;

            // Counting before creating the client means the first call sees 1 and raises OnStart.
            // AttemptFinished then compares the number of attempts already made against
            // MaxAttempts.
            _attempts++;
            // The previous attempt's client is disposed before being replaced, so only the latest
            // one is held.
            if (_webClient != null)
                _webClient.Dispose();
            _webClient = _webClientFactory.Create(_url, _postData, _headers, _callFlags);
            if (_attempts == 1)
                Raise(OnStart, null);
            _webClient.CompletionTask.ContinueWith(AttemptFinished, TaskContinuationOptions.ExecuteSynchronously);
        }

        private void AttemptFinished(Task<IWebClient> task)
        {
            if (_disposed)
                return;

            // Only a null Error counts as success; any other value is treated as a failure.
            var error = task.Result.Error;
            if (error == null)
            {
                Raise(OnSuccess, null);
                // The result is this wrapper, not the inner client, so callers read outcomes
                // through the delegating properties below.
                _tcs.SetResult(this);
            }
            else if (_attempts < MaxAttempts)
            {
                Raise(OnRetry, error);
                // After attempt 1 fails the wait is 1 × 2^0 = 1 s; after attempt 2 it is 1 × 2^1 =
                // 2 s. Attempt 3's failure goes to OnFailure, so no 4 s wait occurs.
                var delay = FirstRetryDelaySeconds * (float)Math.Pow(2, _attempts - 1);
                _delayHandler.EnqueueAction(StartAttempt, delay);
            }
            else
            {
                Raise(OnFailure, error);
                // Final failure also completes the task normally, so callers must check Error to
                // tell failure from success.
                _tcs.SetResult(this);
            }
        }

        private void Raise(EventHandler<WebClientArgs> handler, string error)
        {
            if (handler != null)
                handler(this, new WebClientArgs { Url = _url, Error = error });
        }

        public Task<IWebClient> CompletionTask
        {
            get { return _tcs.Task; }
        }

        /// <summary>
        /// Becomes true only once the final outcome is set, so it stays false during retry waits.
        /// </summary>
        public bool IsDone
        {
            get { return _tcs.Task.IsCompleted; }
        }

        /// <summary>
        /// Reads from the current client: while retrying, that is the attempt in progress; after
        /// completion, the last attempt.
        /// </summary>
        public string Error
        {
            get { return _webClient.Error; }
        }

        public ITexture2D Texture
        {
            get { return _webClient.Texture; }
        }

        public ITexture2D NonReadableTexture
        {
            get { return _webClient.NonReadableTexture; }
        }

        public IAudioClip AudioClip
        {
            get { return _webClient.AudioClip; }
        }

        public string Text
        {
            get { return _webClient.Text; }
        }

        public IMovieTexture Movie
        {
            get { return _webClient.Movie; }
        }

        public IAssetBundle AssetBundle
        {
            get { return _webClient.AssetBundle; }
        }

        public byte[] Bytes
        {
            get { return _webClient.Bytes; }
        }

        public float Progress
        {
            get { return _webClient.Progress; }
        }

        public Dictionary<string, string> ResponseHeaders
        {
            get { return _webClient.ResponseHeaders; }
        }

        /// <summary>
        /// The flag is set first so that a completion or scheduled retry arriving later returns
        /// early. The current client is then released and cleared, so a second call only sets the
        /// flag.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;
            if (_webClient == null)
                return;
            _webClient.Dispose();
            _webClient = null;
        }
    }
}
