/*
 * Base for scenes that are loaded additively into the running Unity level by media name, with load
 * progress reported through IsDownloaded. Subclasses assign MediaElementLoader. UnloadBundle and
 * Dispose both release the loader, and a flag stops Dispose from releasing it a second time after
 * UnloadBundle.
 */
using System;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Imagine.Activities.Media
{
    public abstract class Scene : IDisposable, IDownloadable, Imagine.Interface.Media.IScene
    {
        protected string _mediaName;
        protected Interface.Manager.IStateManager _stateManager;
        protected ILogger _logger;

        protected Scene(string mediaName, Imagine.Interface.Manager.IStateManager stateManager, ILogger logger)
        {
            _mediaName = mediaName;
            _stateManager = stateManager;
            _logger = logger;
        }

        public IMediaElementLoader MediaElementLoader { get; protected set; }

        private AsyncOperation _loaded;
        private bool _disposed;

        public void Load(bool waitForLoad = true)
        {
            // Starts an asynchronous additive level load; IsDownloaded turns true only once this
            // operation reports isDone.
            _loaded = Application.LoadLevelAdditiveAsync(_mediaName);
        }

        public void UnloadBundle()
        {
            IMediaElementLoader ml = null;
            try
            {
                // The cast throws when the loader is not an AssetBundleDownloader, and the method
                // then returns without unloading anything or setting _disposed.
                ml = (AssetBundleDownloader)MediaElementLoader;
            }
            catch (InvalidCastException)
            {
                return;
            }
            ((AssetBundleElement)ml.MediaElement).UnloadBundle();
            // Marks the loader as released so that Dispose does not dispose it again.
            _disposed = true;

            _logger.Debug("Early disposal of asset bundle succesful.");
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                MediaElementLoader.Dispose();
            }
        }

        public bool IsDownloaded
        {
            get
            {
                // False before Load is called, because _loaded is still null.
                return _loaded != null && _loaded.isDone;
            }
        }
        public Interface.Event.DownloadWaitEvent Download()
        {
            return new DownloadWaitEvent(this);
        }
    }
}
