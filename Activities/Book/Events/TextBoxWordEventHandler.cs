/*
 * Handler signature for text box word events, taking a sender and arguments.
 */
namespace Imagine.Activities.Book.Events {
    public delegate void TextBoxWordEventHandler(object sender, TextBoxWordEventArgs args);
}
