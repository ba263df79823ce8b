/*
 * Serves as the base for sprite-backed book items: it keeps a default scale, resizes and
 * repositions the sprite relative to its initial location, and disposes the sprite. Highlighting
 * and flashing are left to subclasses.
 */
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;

namespace Assets.Source.Framework.Components.Implementation
{
    public abstract class SpriteBookItem : BookItem, Imagine.Interface.Components.ISpriteBookItem
    {
        protected readonly double _defaultScale;

        public SpriteBookItem(ISprite item, double defaultScale = 1, bool interactive = true)
            : base(item, interactive)
        {
            _defaultScale = defaultScale;
        }

        public override void Scale(double scalar)
        {
            // The requested scalar multiplies the default scale: with _defaultScale 0.5, Scale(2)
            // resizes to 1.0 and moves to the initial location scaled by 1.0.
            Item.Resize(scalar*_defaultScale, true);
            Item.Location = InitialElementLocation.Scale(scalar*_defaultScale);
        }

        public override List<WaitEvent> ScaleTo(double scalar, int milliseconds, Imagine.Interface.Enum.EaseType easeType)
        {
            // The resize and the move run over the same duration and ease, and the method returns
            // both wait events.
            var events = new List<WaitEvent>
            {
                Item.ResizeTo(scalar, milliseconds, easeType),
                Item.MoveTo(InitialElementLocation.Scale(scalar), milliseconds, easeType),
            };
            return events;
        }

        public override void Dispose()
        {
            Item.Dispose();
        }

        public abstract bool IsFlashing { get; }
        public abstract bool IsHighlighted { get; }
        public abstract void Highlight();

        public abstract void Unhighlight();
        public abstract void StartFlashing();

        public abstract void StopFlashing();
    }
}
