/*
 * Wraps a graphic sprite as a book item. It can attach a highlight sprite to the graphic as a
 * child, sizes the graphic by the default scale and places it. Highlight, flashing and their state
 * queries are forwarded to the graphic.
 */
using QuaviTix;
using Imagine.Interface.Sprites;
using Imagine.Interface.Components;

namespace Assets.Source.Framework.Components.Implementation {

    public class GraphicBookItem : SpriteBookItem, IGraphicBookItem {

        public GraphicBookItem(IGraphic item, IGraphic pageItemHighlight = null, double defaultScale = 1, bool interactive = true) : base(item, defaultScale, interactive) {

            // The highlight sprite is optional. With none given, the graphic keeps whatever
            // highlight it already has.
            if (pageItemHighlight != null) {
                GraphicItem.HighlightSprite = pageItemHighlight;
                pageItemHighlight.Location = new Point(0, 0);

                pageItemHighlight.ChangeParentTo(Item);
            }

            // Resizing runs after the highlight is attached. The location below is scaled by the
            // same default scale, so size and position stay in proportion.
            Item.Resize(_defaultScale);

            Item.Location = InitialElementLocation.Scale(_defaultScale);
        }


        public IGraphic GraphicItem { get { return Item as IGraphic; } }

        public override void Highlight() {
            GraphicItem.Highlight();
        }

        public override void Unhighlight() {
            GraphicItem.Unhighlight();
        }

        public override void StartFlashing() {
            GraphicItem.StartFlashing();
        }

        public override void StopFlashing() {
            GraphicItem.StopFlashing();
        }

        public override bool IsFlashing {
            get {
                return GraphicItem.IsFlashing;
            }
        }

        public override bool IsHighlighted {
            get {
                return GraphicItem.IsHighlighted;
            }
        }
    }
}
