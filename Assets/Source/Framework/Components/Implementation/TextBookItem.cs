/*
 * Makes a book item from text: scaling sets the text's own Scale property instead of resizing, and
 * the item moves to its initial location scaled by the same factor.
 */
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;

namespace Assets.Source.Framework.Components.Implementation
{
    public class TextBookItem : BookItem, Imagine.Interface.Components.ITextBookItem
    {

        public TextBookItem(IText item, bool interactive = true)
            : base(item, interactive)
        {
        }

        public override void Scale(double scalar)
        {
            ((IText) Item).Scale = scalar;
            Item.Location = InitialElementLocation.Scale(scalar);
        }

        public override List<WaitEvent> ScaleTo(double scalar, int milliseconds, Imagine.Interface.Enum.EaseType easeType)
        {
            // Returns one wait event for the text scaling and one for the move, both with the same
            // duration and ease.
            var events = new List<WaitEvent>
            {
                ((IText) Item).ScaleTo(scalar, milliseconds, easeType),
                Item.MoveTo(InitialElementLocation.Scale(scalar), milliseconds, easeType),
            };
            return events;
        }

        public override void Dispose()
        {
            ((IText) Item).Dispose();
        }
    }
}
