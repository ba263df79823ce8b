using System;

namespace Imagine.Interface.Components
{
    /// <summary>
    /// What a book is opened for; each operation loads its own media set. The book tests each one
    /// with (operations &amp; X) == X, so every member is its own bit. ListenToBook and
    /// ListenToBookWithGlossary are the usual combinations.
    /// </summary>
    [Flags]
    public enum BookOperations
    {
        ReadyForUse = 1 << 0,
        Listen = 1 << 1,
        ReadOnYourOwn = 1 << 2,
        Record = 1 << 3,
        FindWord = 1 << 4,
        LearnNewWords = 1 << 5,
        DisableAudioHighlight = 1 << 6,
        ListenToBook = ReadyForUse | Listen,
        ListenToBookWithGlossary = ListenToBook | LearnNewWords,
    }
}
