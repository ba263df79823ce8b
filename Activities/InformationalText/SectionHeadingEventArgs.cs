/*
 * Press event data that also carries a section heading string, filled in by the creator after
 * construction.
 */
using Imagine.Interface.Manager;

namespace Imagine.Activities.InformationalText {
    public class SectionHeadingEventArgs : PressEventArgs {

        #region properties
        public string SectionHeading { get; set; }
        #endregion //properties

        #region constructors

        public SectionHeadingEventArgs() {
        }

        #endregion //constructors
    }
}
