using UnityEngine;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// The device screen: its size in pixels and how it is turned.
    /// </summary>
    public interface IScreen
    {
        int Width { get; }
        int Height { get; }
        ScreenOrientation Orientation { get; }
    }
}
