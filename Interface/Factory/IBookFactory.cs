/*
 * Creates a book from a dataset number and book options, with page numbers displayed by default.
 */
using Imagine.Interface.Components;
using QuaviTix;

namespace Imagine.Interface.Factory
{
    public interface IBookFactory
    {
        IBook Create(int dataset, BookOperations bookOperations, PageVisibilityOptions pageVisibilityOptions, BookSegment bookSegment, bool displayPageNumbers = true);
    }
}
