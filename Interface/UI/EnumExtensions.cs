using System.Collections.Generic;
using Imagine.Interface.Enum;

namespace Imagine.Interface.UI
{
    /// <summary>
    /// Helpers over the interface enums.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// The buttons the activity bar has, in the order it lays them out.
        /// </summary>
        public static IEnumerable<NavBarButton> GetNavBarButtons()
        {
            yield return NavBarButton.Pause;
            yield return NavBarButton.Replay;
            yield return NavBarButton.L1;
            yield return NavBarButton.Print;
            yield return NavBarButton.PlayAgain;
            yield return NavBarButton.MoveOn;
            yield return NavBarButton.LetsGo;
            yield return NavBarButton.Check;
            yield return NavBarButton.Museum;
        }
    }
}
