/*
 * A scene that starts its additive level load only when its media element loader reports
 * completion, together with a loader that does nothing.
 */
using System;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Uniject;

namespace Imagine.Activities.Media
{
    /// <summary>
    /// Load never raises LoadCompleted and MediaElement is never assigned, so it stays null;
    /// CheckDownloadStatus always reports true.
    /// </summary>
    public class NoopMediaElementLoader : IMediaElementLoader
    {   
        public event EventHandler<MediaLoadCompletedEventArgs> LoadCompleted;

        public MediaElement MediaElement
        {
            get;
            private set;
        }

        public void Dispose()
        {
            
        }

        public void Load()
        {
        }

        public void MarkForRedownload()
        {
            
        }

        public bool CheckDownloadStatus()
        {
            return true;
        }
    }

    public class StreamedScene : Scene
    {
        public StreamedScene(string mediaName, IMediaElementLoader mediaElementLoader, Interface.Manager.IStateManager stateManager, ILogger logger, IStreamedSceneDisposer sceneDisposer)
            : base(mediaName, stateManager, logger)
        {
            sceneDisposer.SceneToDispose(this);

            MediaElementLoader = mediaElementLoader;
            // The handler is attached before Load is called, so a loader that completes
            // synchronously inside Load still triggers the level load.
            MediaElementLoader.LoadCompleted += DownloadCompleted;

            MediaElementLoader.Load();
        }

        private void DownloadCompleted(object sender, MediaLoadCompletedEventArgs e)
        {
            Load();
        }
	}
}
