/*
 * Exposes a book's inner parts to tests: the raw book data, the pages in a dictionary keyed by
 * int, both page-turn indicators and the test view of its glossary.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Components
{
    public interface IBookForTest
    {
        IPageTurnIndicatorForTest BackPageTurnIndicator { get; }
        QuaviTix.DynamicDataPOCOs.BookData BookData { get; }
        ISprite BookSprite { get; }
        int CurrentPage { get; }
        IPageTurnIndicatorForTest ForwardPageTurnIndicator { get; }
        IGlossaryComponentForTest GlossaryComponent { get; }
        int PageCount { get; }
        System.Collections.Generic.Dictionary<int, Imagine.Interface.Framework.IPage> Pages { get; }
    }
}
