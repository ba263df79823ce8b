using QuaviTix;
using QuaviTix.Effects;

namespace Imagine.Interface.Sprites
{
    /// <summary>
    /// The public highlight operations of every IHighlightable. The implementers supply only the
    /// raw _Highlight/_Unhighlight and the flash manager hooks; these methods keep IsHighlighted
    /// and IsFlashing in step with them.
    /// </summary>
    public static class HighlightableHelperMethods
    {
        public static void Highlight(this IHighlightable highlightable)
        {
            highlightable._Highlight();
            highlightable.IsHighlighted = true;
        }

        public static void Unhighlight(this IHighlightable highlightable)
        {
            highlightable._Unhighlight();
            highlightable.IsHighlighted = false;
        }

        /// <summary>
        /// Starting an item that is already flashing does nothing.
        /// </summary>
        public static void StartFlashing(this IHighlightable highlightable)
        {
            if (highlightable.IsFlashing)
            {
                return;
            }
            highlightable.IsFlashing = true;
            highlightable.AddToFlashManager();
        }

        /// <summary>
        /// The flash manager unhighlights the item as it lets it go. An item that is not flashing
        /// is left as it is.
        /// </summary>
        public static void StopFlashing(this IHighlightable highlightable)
        {
            if (!highlightable.IsFlashing)
            {
                return;
            }
            highlightable.IsFlashing = false;
            highlightable.RemoveFromFlashManager();
        }

        /// <summary>
        /// The default highlight is the coral tint that rectangles use.
        /// </summary>
        public static void SetHighlightEffectToDefault(this IHighlightable highlightable)
        {
            highlightable.HighlightEffect = new TintEffect { TintColor = Colors.Coral };
        }
    }
}
