/*
 * Left or right. TextBookTab casts this value to an array index, so the order matters.
 */
namespace Imagine.Activities.InformationalText {
    public enum Side {
        Left,
        Right
    }
}
