/*
 * Hands out increasing z-index values, starting at 1, from one shared counter.
 */
namespace Imagine.Activities.ExploreEverydayWords
{
    public class GraphicGroupZIndex
    {
        private int _nextIndex;

        public int Next()
        {
            return ++_nextIndex;
        }
    }
}
