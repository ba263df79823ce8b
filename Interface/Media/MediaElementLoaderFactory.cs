using System.Collections.Generic;
using Imagine.Activities.Media;
using Imagine.Interface.Primitives;

namespace Imagine.Interface.Media
{
    /// <summary>
    /// Makes the loader for a media record: asset bundles are downloaded; audio, graphics, video
    /// and animations are loaded from the built-in resources. An audio record keeps its loader,
    /// so a later Create for it (a sound about to play) finds what was loaded. Recordings the student made are
    /// registered with <see cref="CreateRecording"/> and later loads of that record give the
    /// recorded clip. The factory counts the bytes of completed downloads. A download finishes when
    /// its status is checked; the factory checks the unfinished ones each frame, so media that
    /// nobody waits for (a sprite shown later) arrive too.
    /// </summary>
    public class MediaElementLoaderFactory : ComponentBase, IMediaElementLoaderFactory
    {
        private readonly MediaElementLoaderDependencies _dependencies;
        private readonly Dictionary<AudioRecord, IAudioClip> _recordings = new Dictionary<AudioRecord, IAudioClip>();
        private readonly Dictionary<AudioRecord, IMediaElementLoader> _loaders = new Dictionary<AudioRecord, IMediaElementLoader>();
        private readonly List<IMediaElementLoader> _loading = new List<IMediaElementLoader>();
        private long _bytesDownloaded;

        public MediaElementLoaderFactory(MediaElementLoaderDependencies dependencies, GameObjectBase gameObject)
            : base(gameObject)
        {
            _dependencies = dependencies;
        }

        public IMediaElementLoader Create(MediaRecord record, MediaElementCreationFlags flags = MediaElementCreationFlags.None)
        {
            IMediaElementLoader loader;
            var audioRecord = record as AudioRecord;
            if (audioRecord != null && _recordings.ContainsKey(audioRecord))
            {
                loader = new RecordingLoader(_recordings[audioRecord]);
            }
            else if (audioRecord != null && TryGetLoader(audioRecord, out loader))
            {
            }
            else if (record is AssetBundleRecord)
            {
                loader = new AssetBundleDownloader(_dependencies, (AssetBundleRecord)record);
            }
            else if (audioRecord != null)
            {
                loader = new AudioDownloader(_dependencies, audioRecord);
            }
            else if (record is GraphicRecord)
            {
                loader = new GraphicDownloader(_dependencies, (GraphicRecord)record);
            }
            else if (record is VideoRecord)
            {
                loader = new VideoDownloader(_dependencies, (VideoRecord)record);
            }
            else
            {
                loader = new AnimationDownloader(_dependencies, (AnimationRecord)record);
            }
            var downloader = loader as MediaDownloader;
            if (downloader != null && (audioRecord == null || Remember(audioRecord, downloader)))
            {
                downloader.LoadCompleted += (sender, e) => { _bytesDownloaded += record.FileSize; };
                _loading.Add(downloader);
            }

            if ((flags & MediaElementCreationFlags.LoadImmediately) == MediaElementCreationFlags.LoadImmediately)
                loader.Load();

            return loader;
        }

        protected override void Update()
        {
            // A download that its waiter has finished already has its element.
            _loading.RemoveAll(loader => loader.MediaElement != null || loader.CheckDownloadStatus());
        }

        private bool TryGetLoader(AudioRecord record, out IMediaElementLoader loader)
        {
            lock (_loaders)
            {
                return _loaders.TryGetValue(record, out loader);
            }
        }

        /// <summary>
        /// Keeps a new loader for its record; false when the record already has it.
        /// </summary>
        private bool Remember(AudioRecord record, IMediaElementLoader loader)
        {
            lock (_loaders)
            {
                if (_loaders.ContainsKey(record))
                {
                    return false;
                }
                _loaders[record] = loader;
                return true;
            }
        }

        /// <summary>
        /// Registers a student recording under its record and returns a loader that holds it.
        /// </summary>
        public IMediaElementLoader CreateRecording(AudioRecord record, IAudioClip recording)
        {
            _recordings[record] = recording;
            return new RecordingLoader(recording);
        }

        /// <summary>
        /// Forgets a recording registered with <see cref="CreateRecording"/>, so that later loads of
        /// the record no longer give the recorded clip.
        /// </summary>
        public void Remove(AudioRecord record)
        {
            _recordings.Remove(record);
        }

        /// <summary>
        /// The total size of the media downloaded so far.
        /// </summary>
        public long GetBytesDownloaded()
        {
            return _bytesDownloaded;
        }

        /// <summary>
        /// A loader whose element, a recorded clip, is there from the start.
        /// </summary>
        private class RecordingLoader : MediaElementLoader
        {
            public RecordingLoader(IAudioClip recording)
            {
                MediaElement = new AudioElement(recording, null);
            }

            public override void Load()
            {
                FireDownloadCompletedEvent();
            }

            public override bool CheckDownloadStatus()
            {
                return true;
            }

            public override void EnsureCached()
            {
            }

            public override void MarkForRedownload()
            {
            }

            protected override void Dispose(bool disposing)
            {
                // The recording manager owns the clip.
            }
        }
    }
}
