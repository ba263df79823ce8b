/*
 * Page turn states: flipping, flipped, curling, curled, or idle between them.
 */
namespace Imagine.Activities.Book {
    public enum FlippablePageState {
        Flipped,
        Flipping,
        Curled,
        Curling,
        Idle
    }
}
