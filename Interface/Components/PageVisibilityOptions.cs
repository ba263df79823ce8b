using System;

namespace Imagine.Interface.Components
{
    /// <summary>
    /// Which parts of a book are shown and how far the reader may turn. The book tests each option
    /// with (options &amp; X) == X, so every member is its own bit; Disabled is a bit too, not 0.
    /// Book is the cover and both pages together.
    /// </summary>
    [Flags]
    public enum PageVisibilityOptions
    {
        Disabled = 1 << 0,
        Cover = 1 << 1,
        LeftPage = 1 << 2,
        RightPage = 1 << 3,
        Book = Cover | LeftPage | RightPage,
        WithFreedomOfNextPage = 1 << 4,
        WithFreedomOfPreviousPage = 1 << 5,
        WithSingleFreedomOfNextPage = 1 << 6,
        WithSingleFreedomOfPreviousPage = 1 << 7,
    }
}
