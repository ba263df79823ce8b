/*
 * Page-turn indicators made from either a graphic or a rectangle sprite. Each wraps its sprite
 * through its base item, then sets the z-index it was given, which defaults to 0.
 */
using Imagine.Interface.Sprites;
using Imagine.Interface.Components;

namespace Assets.Source.Framework.Components.Implementation {

    public class GraphicPageTurnIndicator : GraphicBookItem, IPageTurnIndicator {

        public GraphicPageTurnIndicator(IGraphic pageTurnGraphic, int zIndex = 0) : base(pageTurnGraphic) {

            ZIndex = zIndex;
        }
    }

    public class RectanglePageTurnIndicator : RectangleBookItem, IPageTurnIndicator {

        public RectanglePageTurnIndicator(IRectangleSprite pageTurnRect, int zIndex = 0) : base(pageTurnRect) {

            ZIndex = zIndex;
        }
    }
}
