/*
 * Creates a word splitter for one word at a location, using a named separator graphic from a media
 * set; move distance defaults to 25 and font size to 60.
 */
using Imagine.Interface.Components;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using QuaviTix;

namespace Imagine.Interface.Factory
{
    public interface IWordSplitterFactory
    {
        IWordSplitter Create(string word, Point location, IMediaSet mediaSet, string separatorName, string separatorHighlight = null, ISprite parent = null, int moveDistance = 25, double fontSize = 60);
    }
}
