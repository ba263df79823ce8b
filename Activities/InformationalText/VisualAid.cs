/*
 * Abstract base for page visual aids, declaring size, page and absolute location, and horizontal
 * alignment. It derives which page side the aid is on from its absolute X position.
 */
using QuaviTix;

namespace Imagine.Activities.InformationalText {

    public abstract class VisualAid {

        #region fields (and autoproperties)
        #endregion //fields (and autoproperties)

        #region properties

        public abstract double Width { get; }
        public abstract double Height { get; }
        public Side Side
        {
            get
            {
                // Left only when X lies strictly between the two pages' upper-left X values. An X
                // at or left of the left page's corner, or at or past the right page's, gives
                // Right.
                if (AbsoluteLocation.X > PageDefaults.DEFAULT_LEFT_PAGE_UL.X && 
                    AbsoluteLocation.X < PageDefaults.DEFAULT_RIGHT_PAGE_UL.X)
                    return Side.Left;
                return Side.Right;
            }
        }
        public abstract Point PageLocation { get; set; }
        public abstract Point AbsoluteLocation { get; }
        public abstract VisualAidHorizontalAlignment Alignment { get; protected set; }
        #endregion //properties

        #region constructors
        #endregion //constructors
    }
}
