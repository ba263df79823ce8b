/*
 * Contract for finding an activity's media. It computes an IML entry diff for a media set from the
 * cachable and newly added languages, and it gathers the common media entries. It copies a bundled
 * IML file into the processed directory, and it reads IML entries from a stream, filtered by
 * languages and media set name.
 */
using System.Collections.Generic;
using System.IO;
using Imagine.Activities;
using QuaviTix;
using QuaviTix.Tasks;
using UnityEngine;

namespace Imagine.Activities
{
    public interface IMediaLocator
    {
        Task<IMLEntryDiff> GetDiffForMediaSet(string activityName,
                                              HashSet<Language> cachableLanguages,
                                              HashSet<Language> newLanguages,
                                              bool allowArchive = true);
        Task<HashSet<IMLFileReader.IMLEntry>> GetCommonMediaEntries();
        Task<bool> CopyBundledIMLToProcessedDirectory(string activityName);

        IEnumerable<IMLFileReader.IMLEntry> GetEntriesFromIMLFile(Stream stream,
                                                                  HashSet<Language> languages,
                                                                  string mediaSetName,
                                                                  bool onlyReturnLanguageMedia = false);

    }
}
