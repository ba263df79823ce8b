/*
 * Wraps an archive stream in a new IReader for reading entries one by one.
 */
using System.IO;

namespace Imagine.Activities.Media
{
    public interface IReaderFactory
    {
        IReader Create(Stream archive);
    }
}
