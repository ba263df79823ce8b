/*
 * Grayed state, the effect used for graying, and the gray and ungray calls.
 */
namespace Imagine.Interface.Sprites
{
    public interface IGrayable
    {
        QuaviTix.Effects.IEffect GrayEffect { get; set; }
        bool IsGrayed { get; set; }
        void _Gray();
        void _Ungray();
    }
}
