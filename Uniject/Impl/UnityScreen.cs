using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    /// <summary>
    /// The engine's screen: its size in pixels and how the device is turned.
    /// </summary>
    public class UnityScreen : IScreen
    {
        public int Width
        {
            get { return Screen.width; }
        }

        public int Height
        {
            get { return Screen.height; }
        }

        public ScreenOrientation Orientation
        {
            get { return Screen.orientation; }
        }
    }
}
