/*
 * Returns lists of media set names, including a Spanish-and-English list.
 */
using System.Collections.Generic;

namespace Imagine.Activities
{
    public interface ICacheListProvider
    {
        IList<string> GetMediaSets();
        IList<string> GetSpanishAndEnglishMediaSets();
    }
}
