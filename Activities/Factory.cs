/*
 * Gathers nineteen primitive factories, passed in once through the constructor, into properties
 * that callers reach through IFactory, so ActivityFactory can put a single object into each
 * activity's ActivityDependencies. The properties are set only in the constructor and in Dispose,
 * and none of them is checked for null. After Dispose most properties read as null, so code that
 * keeps this object past its disposal gets null rather than a working factory.
 */
using System;
using Imagine.Activities.Media;
using Imagine.Activities.Sprites;
using Imagine.Interface.Factory;
using Imagine.Framework.Sprites.Factories;
using Imagine.Interface.Primitives;

namespace Imagine.Activities
{
    /// <summary>
    /// Holds every primitive factory an activity uses, so activities take one dependency instead of
    /// nineteen.
    /// </summary>
    public class Factory : IDisposable,IFactory
    {
        /// <summary>
        /// Each argument is stored as given with no null check, so a null argument is kept and
        /// shows up later as a null property rather than as an error here.
        /// </summary>
        public Factory(
            GraphicFactory graphicFactory,
            RectangleFactory rectangleFactory,
            TextFactory textFactory,
            ButtonFactory buttonFactory,
            AnimationFactory animationFactory,
            VideoFactory videoFactory,
            IFontFactory fontFactory,
            ISoundChannelFactory soundChannelFactory,
            IActivityTimerFactory activityTimerFactory,
            ParticleSystemFactory particleSystemFactory,
            IResourceLoaderFactory resourceLoaderFactory,
            MicVisualizerFactory micVisualizerFactory,
            AudioFactory audioFactory,
            TextInputFactory textInputFactory,
            TextAreaFactory textAreaFactory,
            KeyboardFactory keyboardFactory,
            BoosterFactory boosterFactory,
            AssetManagerFactory assetManagerFactory,
            SceneFactory sceneFactory)
        {
            // The assignments go through the private setters, so after construction each property
            // holds exactly the instance passed in until Dispose runs.
            GraphicFactory = graphicFactory;
            RectangleFactory = rectangleFactory;
            TextFactory = textFactory;
            ButtonFactory = buttonFactory;
            AnimationFactory = animationFactory;
            VideoFactory = videoFactory;
            FontFactory = fontFactory;
            SoundChannelFactory = soundChannelFactory;
            ActivityTimerFactory = activityTimerFactory;
            ParticleSystemFactory = particleSystemFactory;
            ResourceLoaderFactory = resourceLoaderFactory;
            MicVisualizerFactory = micVisualizerFactory;
            AudioFactory = audioFactory;
            TextInputFactory = textInputFactory;
            TextAreaFactory = textAreaFactory;
            KeyboardFactory = keyboardFactory;
            BoosterFactory = boosterFactory;
            AssetManagerFactory = assetManagerFactory;
            SceneFactory = sceneFactory;
        }

        /// <summary>
        /// Several properties are typed as interfaces while the matching parameters are concrete
        /// classes, so callers see only the interface, and the private setter keeps reassignment
        /// inside this class.
        /// </summary>
        public IGraphicFactory GraphicFactory { get; private set; }

        public IRectangleFactory RectangleFactory { get; private set; }

        public ITextFactory TextFactory { get; private set; }

        public IButtonFactory ButtonFactory { get; private set; }

        public IAnimationFactory AnimationFactory { get; private set; }

        public IVideoFactory VideoFactory { get; private set; }

        public IFontFactory FontFactory { get; private set; }

        public ISoundChannelFactory SoundChannelFactory { get; private set; }

        public IActivityTimerFactory ActivityTimerFactory { get; private set; }

        public IParticleSystemFactory ParticleSystemFactory { get; private set; }

        public IResourceLoaderFactory ResourceLoaderFactory { get; private set; }

        public IMicVisualizerFactory MicVisualizerFactory { get; private set; }

        public IAudioFactory AudioFactory { get; private set; }

        public ITextInputFactory TextInputFactory { get; private set; }

        public ITextAreaFactory TextAreaFactory { get; private set; }

        public IKeyboardFactory KeyboardFactory { get; private set; }

        public IBoosterFactory BoosterFactory { get; private set; }

        public IAssetManagerFactory AssetManagerFactory { get; private set; }

        public ISceneFactory SceneFactory { get; private set; }

        /// <summary>
        /// Sets the properties to null so later use fails fast. BoosterFactory and
        /// AssetManagerFactory are not cleared here.
        /// </summary>
        public void Dispose()
        {
            // Only the references are dropped: none of the held factories is itself disposed, and
            // a second call just sets the same properties to null again.
            GraphicFactory = null;
            RectangleFactory = null;
            TextFactory = null;
            ButtonFactory = null;
            AnimationFactory = null;
            VideoFactory = null;
            FontFactory = null;
            SoundChannelFactory = null;
            ActivityTimerFactory = null;
            ParticleSystemFactory = null;
            ResourceLoaderFactory = null;
            MicVisualizerFactory = null;
            AudioFactory = null;
            TextInputFactory = null;
            TextAreaFactory = null;
            KeyboardFactory = null;
            SceneFactory = null;
        }
    }
}
