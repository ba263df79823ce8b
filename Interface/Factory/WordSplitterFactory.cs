/*
 * Creates word splitters for a word at a location, using a named separator graphic from the given
 * media set and an optional highlight graphic for it. Each splitter receives the graphic, text and
 * rectangle factories supplied at construction. By default there is no parent sprite, the move
 * distance is 25 and the font is 60-point.
 */
#region

using QuaviTix;
using Imagine.Interface.Components;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Assets.Source.Framework.Components.Implementation;

#endregion

namespace Imagine.Interface.Factory
{
    public class WordSplitterFactory : IWordSplitterFactory
    {
        protected readonly IGraphicFactory GraphicFactory;

        protected readonly IRectangleFactory RectangleFactory;

        protected readonly ITextFactory TextFactory;

        public WordSplitterFactory(IGraphicFactory graphicFactory, IRectangleFactory rectangleFactory,
                                   ITextFactory textFactory)
        {
            GraphicFactory = graphicFactory;
            RectangleFactory = rectangleFactory;
            TextFactory = textFactory;
        }

        public IWordSplitter Create(string word, Point location, IMediaSet mediaSet,
                                        string separatorName, string separatorHighlight = null,
                                        ISprite parent = null, int moveDistance = 25, double fontSize = 60)
        {
            // The arguments are reordered to match the WordSplitter constructor, which takes the
            // separator name second and the highlight name last.
            return new WordSplitter(word, separatorName, location, moveDistance, mediaSet, GraphicFactory,
                                    TextFactory, RectangleFactory, parent, fontSize, separatorHighlight);
        }
    }
}
