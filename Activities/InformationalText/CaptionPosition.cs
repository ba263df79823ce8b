/*
 * Where a caption sits relative to its item: top, right, bottom or left.
 */
namespace Imagine.Activities.InformationalText {
    public enum CaptionPosition {
        top,
        right,
        bottom,
        left
    }
}
