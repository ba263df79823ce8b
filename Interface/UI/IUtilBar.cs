namespace Imagine.Interface.UI
{
    /// <summary>
    /// The utility bar: a second bar with the navigation bar's buttons, shown, hidden and
    /// enabled the same way.
    /// </summary>
    public interface IUtilBar : INavBar
    {
    }
}
