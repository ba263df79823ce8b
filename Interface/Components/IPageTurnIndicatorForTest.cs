/*
 * Exposes only the indicator's Item sprite, the same member that IPageTurnIndicator declares.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Components
{
    public interface IPageTurnIndicatorForTest
    {
        ISprite Item { get; }
    }
}
