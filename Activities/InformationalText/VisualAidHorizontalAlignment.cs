/*
 * Horizontal alignment of a visual aid: left or right.
 */
namespace Imagine.Activities.InformationalText {
    public enum VisualAidHorizontalAlignment {
        Left,
        Right
    }
}
