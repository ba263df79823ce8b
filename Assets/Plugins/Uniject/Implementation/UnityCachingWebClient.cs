using QuaviTix;
using QuaviTix.Tasks;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Plugins.Uniject.Implementation
{
    public class UnityCachingWebClient : IDisposable, IWebClient
    {
        private readonly IWebClientFactory _webClientFactory;
        private readonly ICacheContainer _cacheContainer;
        /// <summary>
        /// Not readonly, because a cache hit replaces it with the local file URL, which Finish then
        /// checks.
        /// </summary>
        private string _url;
        private readonly CallFlags _callFlags;

        private IWebClient _webClient;

        public UnityCachingWebClient
        (
          IWebClientFactory webClientFactory,
          ICacheContainer cacheContainer,
          string url,
          CallFlags callFlags
        )
        {
            _webClientFactory = webClientFactory;
            _cacheContainer = cacheContainer;
            _url = url;
            _callFlags = callFlags;
            // The download starts in the constructor. The URL must be set here, or the constructor
            // throws.
            GetFromCacheOrDownload();
        }

        public event EventHandler<WebClientArgs> OnStart;

        public event EventHandler<WebClientArgs> OnSuccess;

        public event EventHandler<WebClientArgs> OnFailure;

        
        /// <summary>
        /// A new source is made on every download call, before the URL check, so CompletionTask
        /// reflects only the latest call.
        /// </summary>
        TaskCompletionSource<IWebClient> _tcs;
        public void GetFromCacheOrDownload()
        {
            _tcs = new TaskCompletionSource<IWebClient>();
            if (string.IsNullOrEmpty(_url))
            {
                throw new InvalidOperationException("A url must be set prior to downloading.");
            }
            
            string fullPath;
            if (_cacheContainer.TryGetFilePath(GetRelativePath(_url), out fullPath))
            {
                _url = @fullPath; // for the benefit of the calling class - so then normal calls to web client work
                _url = fullPath.Replace(@"\", "/");
                _url = "file:///" + _url;
            }
            _webClient = CreateWebClient(_url);
            // With ExecuteSynchronously, Finish runs on the thread that completes the inner
            // client's task.
            _webClient.CompletionTask.ContinueWith(Finish, TaskContinuationOptions.ExecuteSynchronously);
        }
        

        private IWebClient CreateWebClient(string path)
        {
            return _webClientFactory.Create(path, _callFlags);
        }

        private string GetRelativePath(string url)
        {
            // The Uri constructor throws on a relative or malformed URL, so _url must be absolute.
            var uri = new Uri(url);
            var relativePath = uri.PathAndQuery;
            if (relativePath.StartsWith("/"))
            {
                relativePath = relativePath.Substring(1);
            }
            // A leading "media/" segment is dropped, so the same file gets the same cache key
            // whether or not its URL has that prefix.
            if (relativePath.StartsWith("media/")) // hardware dependency
            {
                // Replace removes every "media/" in the path, not only the leading one.
                relativePath = relativePath.Replace("media/", string.Empty);
            }
            return relativePath;
        }

        private void Finish(Task<IWebClient> task)
        {
            // Only successful network downloads are cached. File URLs were served from the cache
            // already and are not written back.
            try
            {
                // If the inner task faulted, reading Result throws, and that exception faults this
                // wrapper's task, as a failed cache write does. A load that reports an Error still
                // completes normally, so callers must check Error.
                if(task.Result.Error == null && !_url.StartsWith("file:"))
                    _cacheContainer.Cache(GetRelativePath(_url), _webClient.Bytes);
            }
            catch (Exception ex)
            {
                _tcs.SetException(ex);
                return;
            }

            _tcs.SetResult(_webClient);
        }

        public Task<IWebClient> CompletionTask
        {
            get { return _tcs.Task; }
        }

        /// <summary>
        /// After Dispose the inner client is null, so this and the other forwarding properties
        /// throw.
        /// </summary>
        public bool IsDone
        {
            get { return this._webClient.IsDone; }
        }

        public string Error
        {
            get { return this._webClient.Error; }
        }

        public ITexture2D Texture
        {
            get { return this._webClient.Texture; }
        }

        public ITexture2D NonReadableTexture
        {
            get { return this._webClient.NonReadableTexture; }
        }

        public IAudioClip AudioClip
        {
            get { return this._webClient.AudioClip; }
        }

        public string Text
        {
            get { return this._webClient.Text; }
        }

        public IMovieTexture Movie
        {
            get { return this._webClient.Movie; }
        }

        public IAssetBundle AssetBundle
        {
            get { return this._webClient.AssetBundle; }
        }

        public byte[] Bytes
        {
            get { return this._webClient.Bytes; }
        }

        public float Progress
        {
            get { return this._webClient.Progress; }
        }

        public Dictionary<string, string> ResponseHeaders
        {
            get { return this._webClient.ResponseHeaders; }
        }

        public void Dispose()
        {
            // A repeated Dispose call returns here without doing anything.
            if (this._webClient == null)
                return;
            this._webClient.Dispose();
            this._webClient = null;
        }
    }
}
