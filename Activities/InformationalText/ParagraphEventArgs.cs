/*
 * Press event data that also carries a single word, filled in by the creator after construction.
 */
using Imagine.Interface.Manager;

namespace Imagine.Activities.InformationalText {
    public class ParagraphEventArgs : PressEventArgs {

        #region properties
        public string Word { get; set; }
        #endregion //properties

        #region constructors

        public ParagraphEventArgs() {
        }

        #endregion //constructors
    }
}
