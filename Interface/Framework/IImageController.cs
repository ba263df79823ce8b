/*
 * Declares the engine-side operations on an image sprite: setting up its bitmap, effects, color,
 * resizing, pixel tests, trails and clipping.
 */
using Imagine.Interface.Primitives;
using QuaviTix.Effects;
using QuaviTix;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The engine side of an image sprite: its bitmap, effects, size, pixels and trail.
    /// </summary>
    public interface IImageController : ISpriteController
    {
        bool IsBitmapInitialized { get; }
        float ActualWidth { get; }
        float ActualHeight { get; }
        void InitializeEmpty();
        /// <summary>
        /// Unless destroyTexture is false, the texture may be destroyed by the controller, so
        /// callers that still need it should pass false.
        /// </summary>
        void InitializeBitmap(ITexture2D texture, bool destroyTexture = true);
        void ApplyEffect(IEffect effect);
        /// <summary>
        /// Takes the engine's own filter mode type directly.
        /// </summary>
        void SetBitmapFilterMode(UnityEngine.FilterMode filterMode);
        void SetColor(Color color);
        void Resize(int width, int height);
        /// <summary>
        /// Both pixel queries take the image's natural height as well as the point.
        /// </summary>
        bool CheckCollisionPoint(int naturalHeight, int x, int y);
        Color GetPixel(int naturalHeight, int x, int y);
        /// <summary>
        /// A trail is attached first, and then started and stopped as needed.
        /// </summary>
        void AttachTrail(Color color, int startWidth, int endWidth, float secondsBeforeTrailFades);
        void StartTrailing();
        void StopTrailing();
        void Clip(int width, int height, Rect clipRect);
    }
}
