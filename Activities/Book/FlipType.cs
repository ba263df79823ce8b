/*
 * How a book page is turned: by a press or a swipe.
 */
namespace Imagine.Activities.Book {
    public enum FlipType {
        Press,
        Swipe
    }
}
