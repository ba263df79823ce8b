/*
 * Press event data with a sidebar text field; Sidebar raises it for presses on any of its parts.
 */
using Imagine.Interface.Manager;

namespace Imagine.Activities.InformationalText {
    public class SidebarEventArgs : PressEventArgs {

        #region properties
        public string SidebarText { get; set; }
        #endregion //properties

        #region constructors

        public SidebarEventArgs() {
        }

        #endregion //constructors
    }
}
