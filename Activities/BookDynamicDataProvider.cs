using Imagine.Interface.Framework;

namespace Imagine.Activities
{
    /// <summary>
    /// Provides the data of a book. Bound as the single book data provider of every activity.
    /// </summary>
    public class BookDynamicDataProvider : IBookDynamicDataProvider
    {
    }
}
