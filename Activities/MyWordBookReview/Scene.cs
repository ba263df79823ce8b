/*
 * Review scenes for My Word Book Review: coconut, waterfall or volcano.
 */
namespace Imagine.Activities.MyWordBookReview {
    public enum Scene {
        Coconut,
        Waterfall,
        Volcano
    }
}
