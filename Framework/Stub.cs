/*
 * Builds the placeholder media used when real media is stubbed: one audio, graphic, video and
 * animation record, each with its own element loader from the supplied factory.
 * SetStubMediaReferences looks up each record by a fixed name in the global media set, creates a
 * bare record when the lookup fails, and marks it stubbed. Download wraps the stub in a wait
 * event. The properties stay null until SetStubMediaReferences has run.
 */
using System.Linq;

using Imagine.Interface.Media;
using QuaviTix;
using Imagine.Interface.Enum;

namespace Imagine.Framework
{
    public class Stub : IStub
    {

        public Stub()
        {

        }

        #region Properties

        public AudioRecord Audio { get; private set; }
        public IMediaElementLoader AudioElementLoader { get; private set; }

        public GraphicRecord Graphic { get; private set; }
        public IMediaElementLoader GraphicElementLoader { get; private set; }

        public VideoRecord Video { get; private set; }
        public IMediaElementLoader VideoElementLoader { get; private set; }

        public AnimationRecord Animation { get; private set; }
        public IMediaElementLoader AnimationElementLoader { get; private set; }

        #endregion

        #region Methods

        public void SetStubMediaReferences(IMediaSet mediaSetGlobal, IMediaElementLoaderFactory mediaElementLoaderFactory)
        {
            var mediaName = "StubTest";

            // Audio entries match on name and a null language, so a language-specific entry with
            // the same name is not picked. The other kinds match their key directly.
            Audio = mediaSetGlobal.Audios.FirstOrDefault(a => a.Key.Name == mediaName && a.Key.Language == null).Value;
            if (Audio == null)
                Audio = new AudioRecord(0, mediaName, string.Empty, 0, null);
            AudioElementLoader = mediaElementLoaderFactory.Create(Audio, MediaElementCreationFlags.Audio);
            // The flag is set after the loader is created, on a found record as well as a new one.
            Audio.IsStubbed = true;
            
            Graphic = mediaSetGlobal.Graphics.FirstOrDefault(m => m.Key == mediaName).Value;
            if (Graphic == null) Graphic = new GraphicRecord(0, mediaName, string.Empty, 0);
            GraphicElementLoader = mediaElementLoaderFactory.Create(Graphic, MediaElementCreationFlags.LoadTexture);
            Graphic.IsStubbed = true;

            Video = mediaSetGlobal.Videos.FirstOrDefault(m => m.Key == mediaName).Value;
            if (Video == null) Video = new VideoRecord(0, mediaName, string.Empty, 0);
            VideoElementLoader = mediaElementLoaderFactory.Create(Video);
            Video.IsStubbed = true;

            Animation = mediaSetGlobal.Animations.FirstOrDefault(m => m.Key == mediaName).Value;
            if (Animation == null) Animation = new AnimationRecord(0, mediaName, string.Empty, 0);
            AnimationElementLoader = mediaElementLoaderFactory.Create(Animation);
            Animation.IsStubbed = true;
        }

        public DownloadStubWaitEvent Download()
        {
            return new DownloadStubWaitEvent(this);
        }

        #endregion
    }
}
