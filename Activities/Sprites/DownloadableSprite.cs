/*
 * Base for sprites whose content comes from a media set through a media element loader; it answers
 * download queries by asking that loader.
 */
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Sprites
{
    public abstract class DownloadableSprite : Sprite, IDownloadable
    {
        protected DownloadableSprite(
            IMediaSet mediaSet,
            string mediaName,
            ISprite parentSprite,
            ISpriteController spriteController,
            LayoutManager layoutManager,
            TweenFactory tweenFactory,
            StateManager stateManager,
            IMediaElementLoaderFactory mediaElementLoaderFactory)
            : base(mediaName, parentSprite, spriteController, layoutManager, tweenFactory, stateManager)
        {
            MediaSet = mediaSet;
            MediaElementLoaderFactory = mediaElementLoaderFactory;
        }

        /// <summary>
        /// Not assigned here, so a subclass must set it before IsDownloaded or Download is used,
        /// because both dereference it.
        /// </summary>
        public IMediaElementLoader MediaElementLoader { get; protected set; }
        public IMediaSet MediaSet { get; protected set; }
        public IMediaElementLoaderFactory MediaElementLoaderFactory { get; protected set; }
        
        public virtual bool IsDownloaded
        {
            get
            {
                return MediaElementLoader.CheckDownloadStatus();
            }
        }

        /// <summary>
        /// Calls CheckDownloadStatus first and discards the result, then returns a wait event over
        /// this sprite.
        /// </summary>
        public DownloadWaitEvent Download()
        {
            MediaElementLoader.CheckDownloadStatus();
            return new DownloadWaitEvent(this);
        }
    }  
}
