/*
 * Archive entry reader: move to the next entry, read its path, write it.
 */
using Imagine.Activities.Media;

namespace Imagine.Activities.Media
{
    public interface IReader
    {
        bool MoveToNextEntry();
        string EntryFilePath { get; }

        void WriteEntry();
    }
}
