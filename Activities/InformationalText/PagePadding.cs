/*
 * Vertical and horizontal page padding for informational text, four units each.
 */
namespace Imagine.Activities.InformationalText {
    public static class PagePadding {
        public const double VERTICAL = 4;
        public const double HORIZONTAL = 4;
    }
}
