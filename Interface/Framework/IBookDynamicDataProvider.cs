namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Provides the data of a book.
    /// </summary>
    public interface IBookDynamicDataProvider
    {
    }
}
