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
        Play,
        Explore,
        Preview,
        Book,
        Both
    }
}
