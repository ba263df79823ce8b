/*
 * Bundles, behind one object with read-only getters, the factories for timers, animations, asset
 * managers, audio, boosters, buttons, graphics, keyboards, mic visualizers, particle systems,
 * rectangles, scenes, sound channels, text areas, text, text input and video. Code that receives
 * an IFactory, as IBoosterFactory.Create does, reaches each factory through its getter.
 */
namespace Imagine.Interface.Factory
{
    public interface IFactory
    {
        IActivityTimerFactory ActivityTimerFactory { get; }
        IAnimationFactory AnimationFactory { get; }
        IAssetManagerFactory AssetManagerFactory { get; }
        IAudioFactory AudioFactory { get; }
        IBoosterFactory BoosterFactory { get; }
        IButtonFactory ButtonFactory { get; }
        IGraphicFactory GraphicFactory { get; }
        IKeyboardFactory KeyboardFactory { get; }
        IMicVisualizerFactory MicVisualizerFactory { get; }
        IParticleSystemFactory ParticleSystemFactory { get; }
        IRectangleFactory RectangleFactory { get; }
        ISceneFactory SceneFactory { get; }
        ISoundChannelFactory SoundChannelFactory { get; }
        ITextAreaFactory TextAreaFactory { get; }
        ITextFactory TextFactory { get; }
        ITextInputFactory TextInputFactory { get; }
        IVideoFactory VideoFactory { get; }
    }
}
