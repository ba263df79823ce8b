// Stand-in for the game engine's ScreenOrientation (headless; written from the callers): the way
// the device screen is turned. There is no device here, so nothing reports a turned screen.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        LandscapeLeft,
        Unknown
    }
}
