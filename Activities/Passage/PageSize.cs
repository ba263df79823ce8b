/*
 * Passage page size, either small or large.
 */
namespace Imagine.Activities.Passage {
    public enum PageSize {
        Small,
        Large
    }
}
