namespace Imagine.Activities.Book {
    /// <summary>
    /// A part of speech for a word
    /// </summary>
    public enum WordType {
        /// <summary>
        /// He is a nice boy
        /// </summary>
        Adjective,

        /// <summary>
        /// He ran slowly
        /// </summary>
        Adverb,

        /// <summary>
        /// Misc is for words outside the named parts of speech.
        /// </summary>
        Misc,

        Noun,

        Verb,
        None
    }
}
