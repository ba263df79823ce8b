/*
 * Highlight and flashing state, the highlight effect, flash-manager registration, and the
 * underscore-prefixed highlight and unhighlight calls.
 */
using QuaviTix.Effects;

namespace Imagine.Interface.Sprites
{
    public interface IHighlightable
    {
        IEffect HighlightEffect { get; set; }
        bool IsFlashing { get; set; }
        bool IsHighlighted { get; set; }
        void AddToFlashManager();
        void RemoveFromFlashManager();
        void _Highlight();
        void _Unhighlight();
    }
}
