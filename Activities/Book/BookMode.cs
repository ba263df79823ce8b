namespace Imagine.Activities.Book {
    /// <summary>
    /// Book modes; Invalid marks an unrecognised or unset mode.
    /// </summary>
    public enum BookMode {
        FindWord,
        EchoRead,
        Record,
        ListenToStory,
        ReadStory,
        Invalid,
        // MisPrimerosLibritos' names for the same flows. Like DecodableBooks' three 800x600 modes:
        // Explore is the one whose Listen button does not reread the page (ReadStory), Preview the
        // one shown outside student mode (ListenToStory). A Book is a review book, which is
        // recorded; the other books (Both) are heard with their pages shown, as in ListenToStory.
        Play = FindWord,
        Explore = ReadStory,
        Preview = ListenToStory,
        Book = Record,
        Both = ListenToStory
    }
}
