using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Media
{
    /// <summary>
    /// Audios played one after another as one instruction. The audio manager plays the list in
    /// order (choosing L1/L2 versions per audio) and raises <see cref="Started"/> and
    /// <see cref="Stopped"/> around the whole sequence. Each audio starts loading when it is
    /// created, so <see cref="Download"/> only waits for all of them.
    /// </summary>
    public class AudioSequence : IDownloadable
    {
        public AudioSequence()
        {
            Audios = new List<IAudio>();
        }

        public AudioSequence(params IAudio[] audios)
        {
            Audios = audios == null ? new List<IAudio>() : new List<IAudio>(audios);
        }

        /// <summary>
        /// A sequence of one audio, created from the media set by name.
        /// </summary>
        public AudioSequence(IMediaSet mediaSet, string mediaName, AudioType audioType, IAudioFactory audioFactory)
            : this(audioFactory.Create(mediaSet, mediaName, audioType))
        {
        }

        public event AudioSequenceEventHandler Started;

        public event AudioSequenceEventHandler Stopped;

        public List<IAudio> Audios { get; private set; }

        public void RaiseStartedEvent(object sender, AudioSequenceEventArgs e)
        {
            if (Started != null)
                Started(sender, e);
        }

        public void RaiseStoppedEvent(object sender, AudioSequenceEventArgs e)
        {
            if (Stopped != null)
                Stopped(sender, e);
        }

        public DownloadWaitEvent Download()
        {
            return new DownloadWaitEvent(this);
        }

        /// <summary>
        /// True when every audio of the sequence has downloaded; an empty sequence is downloaded.
        /// </summary>
        public bool IsDownloaded
        {
            get { return Audios.All(audio => audio == null || audio.IsDownloaded); }
        }

        /// <summary>
        /// A sequence has no loader of its own; its audios have theirs.
        /// </summary>
        public IMediaElementLoader MediaElementLoader
        {
            get { return null; }
        }
    }
}
