namespace Imagine.Mercury
{
    /// <summary>
    /// Names the nav menu buttons a request is for. The _N values name the numbered nav menu
    /// slots ("NButton") that a button was built from.
    /// </summary>
    public enum NavMenuButtons
    {
        Home,
        LetsGo,
        Pause,
        Shop,
        Trash,
        Monkey,
        MonkeyCustomize,
        Bananapult,
        _0,
        _1,
        _4
    }
}
