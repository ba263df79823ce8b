/*
 * Creates video sprites. Each video gets a new movie controller, the shared layout manager, flash
 * manager, tween factory, state manager and media loader factory, and the audio manager passed in
 * by the caller. Every created video is passed to AddToPauseManagerAndSetUpRemoval before it is
 * returned.
 */
using Imagine.Activities.Media;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Uniject;
using Uniject.Impl;

namespace Imagine.Activities.Sprites
{
    public class VideoFactory : SpriteFactoryBase, IVideoFactory
    {
        protected readonly IMovieControllerFactory _movieControllerFactory;
        protected readonly FlashManager _flashManager;
        protected readonly MediaElementLoaderFactory _mediaElementLoaderFactory;

        public VideoFactory(IMovieControllerFactory movieControllerFactory, SpriteDependencies spriteDependencies, 
            LayoutManager layoutManager, PauseManager pauseManager, FlashManager flashManager, TweenFactory tweenFactory, StateManager stateManager, MediaElementLoaderFactory mediaElementLoaderFactory)
            : base(spriteDependencies, layoutManager, tweenFactory, stateManager, pauseManager)
        {
            _movieControllerFactory = movieControllerFactory;
            _flashManager = flashManager;
            _mediaElementLoaderFactory = mediaElementLoaderFactory;
        }

        /// <summary>
        /// Virtual, so a subclass can change how videos are built. The parent defaults to none.
        /// </summary>
        public virtual IVideo Create(IAudioManager audioManager, IMediaSet mediaSet, string videoName, ISprite parent = null)
        {
            var movieController = _movieControllerFactory.Create();

            var video = new Video(mediaSet,
                videoName,
                parent,
                movieController,
                LayoutManager,
                _flashManager,
                TweenFactory,
                audioManager,
                StateManager,
                _mediaElementLoaderFactory);

            // Registration happens before the caller receives the video.
            AddToPauseManagerAndSetUpRemoval(video);

            return video;
        }
    }
}
