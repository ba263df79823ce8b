/*
 * Page-turn indicator contract that wraps one sprite, Item, and offers visibility plus paired
 * enable, highlight and flashing switches.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Components
{
    public interface IPageTurnIndicator
    {
        ISprite Item { get; }
        bool Visible { get; set; }
        void Disable();
        void Enable();
        void Highlight();
        void Unhighlight();
        void StartFlashing();
        void StopFlashing();
    }
}
