/*
 * Decides whether a pointer event at a given point may reach the game by combining the visibility
 * and hit tests of the popup manager, nav bar, util bar, pause screen and preference screen. All
 * five are supplied once through the constructor and are only read afterwards.
 */
using Imagine.Activities.PopupWindow;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Manager;
using Point = QuaviTix.Point;
using Static = Imagine.Interface.Static;

namespace Imagine.Activities
{
    public class InputState
    {
        private readonly PopupWindowManager _popupWindowManager;
        private readonly NavBar _navBar;
        private readonly UtilBar _utilBar;
        private readonly PauseScreen _pauseScreen;
        private readonly IPreferenceScreen _preferenceScreen;

        public InputState(PopupWindowManager popupWindowManager, NavBar navBar, UtilBar utilBar, PauseScreen pauseScreen, IPreferenceScreen preferenceScreen)
        {
            _popupWindowManager = popupWindowManager;
            _navBar = navBar;
            _utilBar = utilBar;
            _pauseScreen = pauseScreen;
            _preferenceScreen = preferenceScreen;
        }

        /// <summary>
        /// The util bar accepts input even while the pause screen shows or user input is disabled.
        /// The nav bar's Down button stays reachable while user input is disabled, but only if the
        /// pause screen is hidden.
        /// </summary>
        private bool IsNormalInputEnabled(Point point)
        {
            return (!_pauseScreen.Visible && Static.UserInput.IsEnabled)
                   || (!_pauseScreen.Visible && _navBar.IsIntersectingButton(point, Interface.Enum.NavBarButton.Down))
                   || _utilBar.IsOverBar(point);
        }

        private bool IsOverPauseScreenButton(Point point)
        {
            return _pauseScreen.Visible && _pauseScreen.IsIntersecting(point);
        }

        private bool IsOverPreferenceScreenButton(Point point)
        {
            return _preferenceScreen.Visible && _preferenceScreen.IsIntersecting(point);
        }
        
        /// <summary>
        /// An active popup blocks everything. Otherwise, normal input and pause-screen hits count
        /// only while the preference screen is hidden, and a hit on a visible preference screen is
        /// always accepted.
        /// </summary>
        public bool ShouldInputEventsBeProcessed(Point point)
        {
            return !_popupWindowManager.IsActive
                   && (IsNormalInputEnabled(point) && !_preferenceScreen.Visible
                       || IsOverPauseScreenButton(point) && !_preferenceScreen.Visible
                       || IsOverPreferenceScreenButton(point));
        }
    }
}
