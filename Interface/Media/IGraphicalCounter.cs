/*
 * Declares a downloadable number display with location, z-index and visibility, a settable
 * highlight effect shown steadily or flashing, scaling by a factor, and reparenting under another
 * sprite.
 */
using Imagine.Interface.Sprites;
using QuaviTix;
using QuaviTix.Effects;

namespace Imagine.Interface.Media
{
    public interface IGraphicalCounter : IDownloadable
    {
        Point Location { get; set; }
        int Number { get; set; }
        int ZIndex { get; set; }
        bool Visible { get; set; }
        void SetHighlightEffect(IEffect highlightEffect);
        void Highlight();
        void Unhighlight();
        void FlashHighlight();
        void FlashHighlightStop();
        void Resize(double scaleFactor);
        void SetParent(ISprite newParent);
    }
}
