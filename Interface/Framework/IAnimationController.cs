using Imagine.Interface.Primitives;
using QuaviTix.Effects;
using QuaviTix;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The engine side of an animation sprite: its sprite sheet, frames, audio and effects.
    /// </summary>
    public interface IAnimationController : ISpriteController
    {
        float ActualWidth { get; }
        float ActualHeight { get; }
        double HorizontalScale { set; }
        double VerticalScale { set; }
        double FrameRate { get; }
        int TotalFrames { get; }
        void InitializeEmpty();
        void InitializeAnimationInfo(string json);
        void InitializeBitmap(ITexture2D texture, bool destroyTexture);
        void InitializeAnimation();
        void InitializeAnimationAudio(IAudioClip audioClip);
        void ApplyEffect(IEffect effect);
        void SetBitmapFilterMode(UnityEngine.FilterMode filterMode);
        void SetColor(Color color);

        /// <summary>
        /// Shows the frame and returns the frame number rendered.
        /// </summary>
        int Update(int frame);

        void PlayAudio(int frame);
    }
}
