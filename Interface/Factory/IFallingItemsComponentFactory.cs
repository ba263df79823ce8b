/*
 * Creates a falling-items component with either a graphic foreground or a text foreground.
 */
using Imagine.Interface.Components;

namespace Imagine.Interface.Factory
{
    public interface IFallingItemsComponentFactory
    {
        IFallingItemsComponent CreateWithGraphicForeground();
        IFallingItemsComponent CreateWithTextForeground();
    }
}
