/*
 * Works out which IML media entries an activity needs to fetch or remove by comparing the bundled
 * IML, which the IML file factory produces as bytes, with the processed copy stored on disk. With
 * no processed copy, the whole activity is requested as one zip archive entry, plus language-only
 * entries for languages other than ES and EN. When archives are disallowed, every bundled entry
 * for the cachable languages is requested instead. With a processed copy, GetImlDiff computes adds
 * and deletes unless the checksums match and no new languages were requested.
 * CopyBundledIMLToProcessedDirectory writes the bundled bytes to the processed path, after which
 * later calls take the comparing branch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuaviTix;
using QuaviTix.Extensions;
using QuaviTix.Tasks;
using Imagine.Interface.Framework;

namespace Imagine.Activities
{
	public class MediaLocator : IMediaLocator
	{
	    private readonly IMLFileReader _imlFileReader;
	    private readonly ILogger _logger;
	    private readonly IMd5Utility _md5Utility;
	    private readonly IMLLocator _imlLocator;
	    private readonly IFile _file;
	    private readonly IMLFileFactory _imlFileFactory;
	    private readonly IDirectory _directory;

	    public MediaLocator(IMLFileReader imlFileReader, ILogger logger, IMd5Utility md5Utility, IMLLocator imlLocator, IFile file, IMLFileFactory imlFileFactory, IDirectory directory)
	    {
	        _imlFileReader = imlFileReader;
	        _logger = logger;
	        _md5Utility = md5Utility;
	        _imlLocator = imlLocator;
	        _file = file;
	        _imlFileFactory = imlFileFactory;
	        _directory = directory;
	    }

	    /// <summary>
	    /// This mutates the caller's cachableLanguages set by adding newLanguages to it. When the
	    /// processed IML exists and is unchanged with no new languages, the task completes with null.
	    /// </summary>
	    public Task<IMLEntryDiff> GetDiffForMediaSet(string activityName, HashSet<Language> cachableLanguages, HashSet<Language> newLanguages, bool allowArchive = true)
		{
	        // The returned task is completed by hand from the continuations below, so each branch
	        // must call SetResult or SetException exactly once.
	        var tcs = new TaskCompletionSource<IMLEntryDiff>();

            if (newLanguages != null)
			{
                // The new languages are added before any file is read, so they take part in every
                // language filter below.
                foreach (var newLanguage in newLanguages)
				{
					cachableLanguages.Add(newLanguage);
				}
			}

			var processedImlPath = _imlLocator.GetProcessedImlPath(activityName);

            try
            {
                // With no processed IML, the diff is built from the bundled IML alone, and
                // ProcessedIMLExists stays false.
                if (!_file.Exists(processedImlPath)) 
                {
                    // Each trailing ContinueWith passes an exception from the continuation before
                    // it into tcs, so a failed read fails the returned task instead of leaving it
                    // pending.
                    GetActivityArchive(activityName).ContinueWith(archiveTask =>
                    {
                        // The archive entry is null when the MD5 of the bundled bytes is null; in
                        // that case, as when allowArchive is false, the entries are listed one by
                        // one instead.
                        if (allowArchive && archiveTask.Result != null) 
                        {
                            var diff = new IMLEntryDiff
                            {
                                Adds = new List<IMLFileReader.IMLEntry> { archiveTask.Result }
                            };

                            // Languages other than ES and EN get separate language-only entries;
                            // for cachable languages {EN, ES, FR}, only FR entries are appended
                            // after the archive entry.
                            var additionalLanguages = Enumerable.ToHashSet(cachableLanguages.Except(new[] { Language.ES, Language.EN }));
                            if (additionalLanguages.Any())
                            {

                                _imlFileFactory.CreateBytes(activityName, true)
                                    .ContinueWith(x =>
                                    {
                                        using (var memoryStream = new MemoryStream(x.Result))
                                        {
                                            diff.Adds.AddRange(GetEntriesFromIMLFile(memoryStream, additionalLanguages, activityName, true));
                                        }
                                        tcs.SetResult(diff);
                                    }, TaskContinuationOptions.ExecuteSynchronously)
                                    .ContinueWith(t => { if (t.IsFaulted) tcs.SetException(t.Exception); }, TaskContinuationOptions.ExecuteSynchronously);
                            }
                            else 
                            {
                                tcs.SetResult(diff);
                            }
                        }
                        else
                        {
                            _imlFileFactory.CreateBytes(activityName, true)
                                .ContinueWith(x =>
                                {
                                    IMLEntryDiff diff;
                                    using (var memoryStream = new MemoryStream(x.Result))
                                    {
                                        // Every bundled entry for the cachable languages becomes
                                        // an add.
                                        diff = new IMLEntryDiff() { Adds = GetEntriesFromIMLFile(memoryStream, cachableLanguages, activityName).ToList() };
                                    }
                                    tcs.SetResult(diff);
                                }, TaskContinuationOptions.ExecuteSynchronously)
                                .ContinueWith(t => { if (t.IsFaulted) tcs.SetException(t.Exception); }, TaskContinuationOptions.ExecuteSynchronously);
                        }
                    }, TaskContinuationOptions.ExecuteSynchronously)
                    .ContinueWith(t => { if (t.IsFaulted) tcs.SetException(t.Exception); }, TaskContinuationOptions.ExecuteSynchronously);
                }
                else
                {
                    _imlFileFactory.CreateBytes(activityName, true).ContinueWith(
                    x =>
                    {
                        // The processed copy is read synchronously inside the continuation, once
                        // the bundled bytes are ready.
                        var processedIMLBytes = _file.ReadAllBytes(processedImlPath);

                        // The diff is computed only when the bundled IML differs by checksum or
                        // when new languages were requested; else there is no diff (null).
                        if (_md5Utility.Bytes(processedIMLBytes) != _md5Utility.Bytes(x.Result) || newLanguages != null)
                        {
                            IMLEntryDiff diff;

                            using (var memoryStream = new MemoryStream(x.Result))
                            {
                                using (var processedMemoryStream = new MemoryStream(processedIMLBytes))
                                {
                                    // GetImlDiff reads both streams fully, because its reads end
                                    // in ToList, so the streams can be disposed straight after.
                                    diff = GetImlDiff(processedMemoryStream, memoryStream, activityName, cachableLanguages, newLanguages);
                                }
                            }
                            tcs.SetResult(diff);
                        }
                        else
                        {
                            tcs.SetResult(null);
                        }
                    }, TaskContinuationOptions.ExecuteSynchronously)
                    .ContinueWith(t => { if (t.IsFaulted) tcs.SetException(t.Exception); }, TaskContinuationOptions.ExecuteSynchronously);
                }
            }
            catch
            {                
            }

	        // Returned at once; callers wait on it for the result set by whichever branch ran.
	        return tcs.Task;
	    }

		private Task<IMLFileReader.IMLEntry> GetActivityArchive(string activityName)
		{
            // Builds one zip entry named after the activity, whose MD5 is the checksum of the
            // bundled IML bytes, with priority 0, no language or data set, and FileSize -1; a null
            // checksum yields a null entry.
            return _imlFileFactory.CreateBytes(activityName, true).ContinueWith<IMLFileReader.IMLEntry>(x =>
                {
                    var mdr = _md5Utility.Bytes(x.Result);
					var sr = mdr == null ? null : new IMLFileReader.IMLEntry {
                        MediaSetName = activityName,
                        DataSet = null,
                        CompressionType = CompressionType.Zip,
                        MediaName = activityName,
                        Priority = 0,
                        MD5 = mdr,
                        Language = null,
                        FileSize = -1
                    };
					return sr;
                }, TaskContinuationOptions.ExecuteSynchronously);
		}

		public virtual Task<HashSet<IMLFileReader.IMLEntry>> GetCommonMediaEntries()
		{
			return _imlFileFactory.CreateCommon().ContinueWith<HashSet<IMLFileReader.IMLEntry>>(x => {
				// The HashSet drops common entries that are equal under IMLEntry's equality.
				return new HashSet<IMLFileReader.IMLEntry>(x.Result);
			}, TaskContinuationOptions.ExecuteSynchronously);
		}

		public IMLEntryDiff GetImlDiff(Stream processedStream, Stream bundledStream, string mediaSetName, HashSet<Language> cachableLanguages, HashSet<Language> newLanguages)
		{
			// Both IMLs are filtered by the same cachable languages, so entries for other
			// languages appear in neither the adds nor the deletes.
			var processedEntries = new HashSet<IMLFileReader.IMLEntry>(GetEntriesFromIMLFile(processedStream, cachableLanguages, mediaSetName));
			var bundledEntries = new HashSet<IMLFileReader.IMLEntry>(GetEntriesFromIMLFile(bundledStream, cachableLanguages, mediaSetName));

			var result = new IMLEntryDiff
			{
				Adds = bundledEntries.Where(bundledEntry => {
					// A bundled entry is added when it is missing from the processed set, or when
					// it is present but its language is one of the new languages. Example:
					// processed {A(EN), B(ES)}, bundled {A(EN), B(ES), C(EN)} and new languages
					// {ES} give the adds {B, C}.
					return processedEntries.Contains(bundledEntry) ? (newLanguages != null && bundledEntry.Language != null && newLanguages.Contains((Language)bundledEntry.Language)) : true;
				}).ToList(),
				Deletes = processedEntries.Where(processedEntry => {
					// Processed entries that are no longer in the bundled IML become deletes; the
					// example above has none.
					return !bundledEntries.Contains(processedEntry);
				}).ToList(),
				ProcessedIMLExists = true
			};

			return result;
		}

		public virtual IEnumerable<IMLFileReader.IMLEntry> GetEntriesFromIMLFile(Stream stream, HashSet<Language> languages, string mediaSetName, bool onlyReturnLanguageMedia = false)
		{
			try 
			{
				_logger.Debug("Loading IML: " + mediaSetName);
				// Rewinds first so that a stream which has already been read is parsed from the
				// start.
				stream.Position = 0L;
				// ToList forces the whole parse inside the try, so that read errors from a lazily
				// produced sequence are caught here.
				return _imlFileReader.ReadIMLFile(stream, languages, false, mediaSetName, onlyReturnLanguageMedia).ToList();
			}
			catch(Exception e)
			{
				_logger.Exception(e);
				// A failed read yields an empty list; in GetImlDiff, an unreadable processed IML
				// therefore turns every bundled entry into an add.
				return new List<IMLFileReader.IMLEntry>();
			}
		}

        public Task<bool> CopyBundledIMLToProcessedDirectory(string activityName)
        {
            return _imlFileFactory.CreateBytes(activityName, true).ContinueWith<bool>(x => {
                try
                {
                    var processedIMLPath = _imlLocator.GetProcessedImlPath(activityName);
                                         
                    var parentDir = Path.GetDirectoryName(processedIMLPath);
                    // Creates the parent directory first, because writing to a path under a
                    // missing directory fails.
                    if (!_directory.Exists(parentDir))
                    {
                        _directory.Create(parentDir);
                    }
                    if (_file.Exists(processedIMLPath))
                    {
                        _file.Delete(processedIMLPath);
                    }
                    _file.WriteAllBytes(processedIMLPath, x.Result);               
                }
                catch (IOException e)
                {
                    // Only an IOException is turned into false; any other exception fails the
                    // returned task.
                    _logger.Exception(e);
                    return false;                    
                }

                return true;
            }, TaskContinuationOptions.ExecuteSynchronously);
        }
    }
}
