/*
 * Button placement in My Kind Of Art: left, center or right.
 */
namespace Imagine.Activities.MyKindOfArt {
    public enum ButtonLocation {
        Left,
        Center,
        Right
    }
}
