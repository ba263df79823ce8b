using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// An interface covering capture for screenshot cameras.
    /// </summary>
    public interface IScreenshotCamera
    {
        /// <summary>
        /// One overload takes int width and height; the other takes a float Vector2.
        /// </summary>
        Texture2D Capture(int width, int height);
        Texture2D Capture(Vector2 dimensions);
    }
}
