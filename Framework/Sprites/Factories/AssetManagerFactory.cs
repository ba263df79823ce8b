/*
 * Creates asset managers, each bound to one media set. Audio managers get the audio factory and
 * the state manager. Sprite managers, generic over the sprite type, get the animation, text, video
 * and graphic factories with the state and audio managers. The constructor takes concrete factory
 * types but stores them as interfaces, so every manager from this instance shares the same
 * factories.
 */
using Imagine.Activities;
using Imagine.Activities.Media;
using Imagine.Activities.Sprites;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using UnityEngine;

namespace Imagine.Framework.Sprites.Factories
{
    public class AssetManagerFactory : IAssetManagerFactory
    {

        private readonly IAnimationFactory _animationFactory;
        private readonly IVideoFactory _videoFactory;
        private readonly IGraphicFactory _graphicFactory;
        private readonly ITextFactory _textFactory;
        private readonly IAudioFactory _audioFactory;
        private readonly IStateManager _stateManager;
        private readonly IAudioManager _audioManager;

        public AssetManagerFactory(AnimationFactory animationFactory, VideoFactory videoFactory, GraphicFactory graphicFactory, TextFactory textFactory, AudioFactory audioFactory, StateManager stateManager, AudioManager audioManager)
        {
            _animationFactory = animationFactory;
            _videoFactory = videoFactory;
            _graphicFactory = graphicFactory;
            _textFactory = textFactory;
            _audioFactory = audioFactory;
            _stateManager = stateManager;
            _audioManager = audioManager;
        }

        /// <summary>
        /// A new manager is made on every call; nothing is cached per media set.
        /// </summary>
        public IAudioAssetManager CreateAudioManager(IMediaSet mediaSet)
        {
            return new AudioAssetManager(_audioFactory, _stateManager, mediaSet);
        }

        /// <summary>
        /// T must be a reference type implementing ISprite, and the same factories are handed to a
        /// manager for any T.
        /// </summary>
        public ISpriteAssetManager<T> CreateSpriteManager<T>(IMediaSet mediaSet) where T : class, ISprite
        {
            return new SpriteAssetManager<T>(_animationFactory, _textFactory, _videoFactory, _graphicFactory,
                _stateManager, mediaSet, _audioManager);
        }
    }
}
