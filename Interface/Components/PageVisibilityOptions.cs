using System;

namespace Imagine.Interface.Components
{
    /// <summary>
    /// Which parts of a book are shown and how far the reader may turn. The book tests each option
    /// with (options &amp; X) == X, so every member is its own bit; Disabled is a bit too, not 0.
    /// Book is the cover and both pages together. The book reads a visible left or right page as the
    /// freedom to turn back or on, so LeftPage and RightPage are those freedoms.
    /// </summary>
    [Flags]
    public enum PageVisibilityOptions
    {
        Disabled = 1 << 0,
        Cover = 1 << 1,
        WithFreedomOfNextPage = 1 << 4,
        WithFreedomOfPreviousPage = 1 << 5,
        LeftPage = WithFreedomOfPreviousPage,
        RightPage = WithFreedomOfNextPage,
        Book = Cover | LeftPage | RightPage,
        WithSingleFreedomOfNextPage = 1 << 6,
        WithSingleFreedomOfPreviousPage = 1 << 7,
    }
}
