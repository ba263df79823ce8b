/*
 * Wraps a rectangle sprite as a book item, applies the default scale when constructed, and passes
 * highlight and flashing calls and state straight to the sprite.
 */
using Imagine.Interface.Sprites;

namespace Assets.Source.Framework.Components.Implementation
{
    public class RectangleBookItem : SpriteBookItem, Imagine.Interface.Components.IRectangleBookItem
    {
        public RectangleBookItem(IRectangleSprite item, double defaultScale = 1, bool interactive = true)
            : base(item, defaultScale, interactive)
        {
            // Sizing to the default scale here gives the same result as the base class's Scale(1),
            // whose sizes are multiples of _defaultScale.
            Item.Resize(_defaultScale, true);
            Item.Location = InitialElementLocation.Scale(_defaultScale);
        }

        public IRectangleSprite RectangleItem
        {
            // Uses as, so this yields null instead of throwing when Item is not a rectangle
            // sprite, unlike the casts below.
            get { return Item as IRectangleSprite; }
        }
        public override void Highlight()
        {
            ((IRectangleSprite) Item).Highlight();
        }

        public override void Unhighlight()
        {
            ((IRectangleSprite) Item).Unhighlight();
        }

        public override void StartFlashing()
        {
            ((IRectangleSprite) Item).StartFlashing();
        }

        public override void StopFlashing()
        {
            ((IRectangleSprite) Item).StopFlashing();
        }

        public override bool IsFlashing
        {
            get { return ((IRectangleSprite) Item).IsFlashing; }
        }

        public override bool IsHighlighted
        {
            get { return ((IRectangleSprite) Item).IsHighlighted; }
        }
    }
}
