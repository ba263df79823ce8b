/*
 * Mirrors the NGUI UIGrid reposition callback, the set-only repositionNow flag and Reposition.
 */
namespace Imagine.Mercury
{
    public interface IUIGrid
    {
        UIGrid.OnReposition onReposition { get; set; }

        bool repositionNow { set; }

        void Reposition();
    }
}
