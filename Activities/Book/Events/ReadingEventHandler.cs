/*
 * Handler signature for reading events, taking a sender and ReadingEventArgs.
 */
namespace Imagine.Activities.Book.Events {
    public delegate void ReadingEventHandler(object sender, ReadingEventArgs args);
}
