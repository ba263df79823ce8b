namespace Imagine.Interface.Framework
{
    /// <summary>
    /// How a book animates a page turn: the page flips over (PageTurnActionFlip) or the new page
    /// pops in (PageTurnActionPop).
    /// </summary>
    public enum PageTurnAnimationType
    {
        Flip,
        Pop
    }
}
