/*
 * Press event data that also carries a page heading string, filled in by the creator after
 * construction.
 */
using Imagine.Interface.Manager;

namespace Imagine.Activities.InformationalText {
    public class PageHeadingEventArgs : PressEventArgs {

        #region properties
        public string Heading { get; set; }
        #endregion //properties

        #region constructors

        public PageHeadingEventArgs() {
        }

        #endregion //constructors
    }
}
