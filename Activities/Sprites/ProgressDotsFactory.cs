/*
 * Builds ProgressDots from the global media set and the graphic and rectangle factories the dots
 * need; the dot count and gap pass through unchanged.
 */
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Sprites
{
    public class ProgressDotsFactory : IProgressDotsFactory
    {
        private readonly IGraphicFactory _graphicFactory;
        private readonly IRectangleFactory _rectangleFactory;
        private readonly GlobalMediaContainer _media;


        public ProgressDotsFactory(IGraphicFactory graphicFactory, IRectangleFactory rectangleFactory, GlobalMediaContainer media)
        {
            _graphicFactory = graphicFactory;
            _rectangleFactory = rectangleFactory;
            _media = media;
        }

        public IProgressDots Create(int numberDots, int dotGap)
        {
            // The media set is read from the container on every call, so a change to it affects
            // dots created later.
            return new ProgressDots(_media.MediaSet, _graphicFactory, _rectangleFactory, numberDots, dotGap);
        }
    }
}
