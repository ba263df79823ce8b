using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Imagine.Activities.Media;
using QuaviTix;
using QuaviTix.Tasks;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using UnityEngine;
using ILogger = Imagine.Interface.Framework.ILogger;
using CompressionType = QuaviTix.CompressionType;

namespace Imagine.Activities
{
	/// <summary>
	/// Brings the local media cache in line with the server, one media set at a time.
	/// CacheMediaAndGetStatus is meant to be called repeatedly and does a bounded amount of work
	/// per call.
	/// </summary>
	public class DownloadMediaAction : IPreGameAction
	{
		private    const    int                              SimultaneousUnarchiveThreads = 4;
		protected  const    int                              ExistingLanguageThreshold    = 20;
		private readonly    Dictionary<IMLFileReader.IMLEntry, bool> _requiredMedia       = new Dictionary<IMLFileReader.IMLEntry, bool>();

		private readonly IMediaLocator                      _mediaLocator;
		private readonly IFile                              _file;
		private readonly ILogger                            _logger;
		protected   readonly IDeviceUtilities                   DeviceUtilities;
		private readonly MediaPathResolver                  _mediaPathResolver;
		private readonly ICacheListProvider                 _cacheListProvider;
		private readonly DownloadQueue                      _downloadQueue;
		private readonly IDirectory                         _directory;
		private readonly IMediaUnarchiver                   _mediaUnarchiver;
		private readonly DownloadHash                       _downloadHash;
		private readonly Queue<string>                      _mediaDirectorySearchPaths      = new Queue<string>();
		private readonly Queue<string>                      _activityNames                  = new Queue<string>();
		private readonly Dictionary<string, string>         _orphanedImls                   = new Dictionary<string, string>();
		private readonly HashSet<string>                    _imlsToProcess                  = new HashSet<string>();
		private readonly Queue<IMLFileReader.IMLEntry>      _filesToDelete                  = new Queue<IMLFileReader.IMLEntry>();
		private readonly Dictionary<string, ActivityMediaDownloadProgress> _activityMediaDownloadProgresses = new Dictionary<string, ActivityMediaDownloadProgress>();

		private                                          HashSet<IMLFileReader.IMLEntry> _commonMedia;

		private bool   _showingDownloadError;
		protected long BytesToDownload;
		private int    _totalFilesToDownload;
		private int    _archiveTotalCount;
		private int    _archivesExtracted;
		private bool   _restarting;
		private readonly List<UnarchiveThread> _unarchiveThreads = new List<UnarchiveThread>();

		// Set of activities that experiences a failed archive download
		private readonly HashSet<string> _badArchives = new HashSet<string>();
		private IDirectory _dirUtility;
		private int _existingLanguageAudio;
		private bool _languageMediaAlreadyCached;

		protected readonly IDownloadMediaView DownloadMediaView;

		protected bool SomeFilesFailed;
		public bool NewLanguage { get; set; }

		public DownloadMediaAction(IDownloadMediaView downloadMediaView, IMediaLocator mediaLocator, IFile file,
				MediaPathResolver mediaPathResolver, DownloadQueue downloadQueue, ILogger logger, IDeviceUtilities deviceUtilities, ICacheListProvider cacheListProvider,
				IDirectory directory, IMediaUnarchiver mediaUnarchiver, DownloadHash downloadHash)
		{
			_mediaLocator       = mediaLocator;
			_file               = file;
			_mediaPathResolver  = mediaPathResolver;
			_downloadQueue      = downloadQueue;
			_logger             = logger;
			DeviceUtilities     = deviceUtilities;
			_cacheListProvider  = cacheListProvider;
			_directory          = directory;
			_mediaUnarchiver    = mediaUnarchiver;
			_downloadHash       = downloadHash;
			DownloadMediaView   = downloadMediaView;

			_downloadQueue.FileDownloaded   += OnFileDownloaded;
			_downloadQueue.DownloadError    += OnDownloadError;
			_downloadQueue.DownloadSkipped  += OnDownloadSkipped;
		}

		public int TotalFilesToDownload { get { return _totalFilesToDownload; } }

		protected virtual void OnDownloadError(object sender, DownloadErrorEventArgs e)
		{
			// An archive failure falls back to per-file downloads without showing an error. Other
			// failures show the error screen once and stop the queue.
			if (e != null && e.IsArchive)
			{
				FailedArchiveDownload(e.MediaSetName);
			}
			else if (!_showingDownloadError)
			{
				_showingDownloadError = true;
				var extraInfo = string.Empty;
				if (e != null && e.Url != null && !string.IsNullOrEmpty(e.Error))
				{
					extraInfo = String.Format("Failed to download: {0}.\nError: {1}", e.Url, e.Error);
					_logger.Debug(extraInfo);
				}
				DownloadMediaView.ShowFailure(Restart, "An error occured while downloading media. Please check your internet connection, then try again.", extraInfo);
				_downloadQueue.Stop();
			}
		}

		protected void Restart()
		{
			// Restarting this class causes its own issues, but restarting the downloadQueue (this class's responsibility) causes much more intense problems.
			// So instead we set this and wait until the downloadQueue is almost shut off before actually restarting and resetting everying
			_showingDownloadError = false;
			DownloadMediaView.DownloadProgress = null;
			BytesToDownload             = 0;
			_totalFilesToDownload       = 0;
			_archiveTotalCount          = 0;
			_downloadQueue.Clear();
			_requiredMedia.Clear();
			_mediaDirectorySearchPaths.Clear();
			_commonMedia.Clear();
			_activityNames.Clear();
			_activityMediaDownloadProgresses.Clear();
			_orphanedImls.Clear();
			_downloadHash.Clear();
			// Restart only clears state here. The queue itself is reset later, in
			// CacheMediaAndGetStatus, once its downloads have drained.
			_restarting = true;
			Start();
		}

		public virtual void Start()
		{
			var orphanedIMLsList = _directory.GetFiles(_mediaPathResolver.GetImlsPath()).ToList();
			foreach (var orphanedIML in orphanedIMLsList)
				_orphanedImls.Add(Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(orphanedIML)), orphanedIML);

			var originalCacheListRuConfigs = _cacheListProvider.GetSpanishAndEnglishMediaSets();
			foreach (var activityName in originalCacheListRuConfigs)
			{
				// IMLs for sets in the Spanish and English list are kept; anything left in
				// _orphanedImls is deleted later, together with its media.
				if (_orphanedImls.ContainsKey(activityName))
					_orphanedImls.Remove(activityName);
			}

			var cacheListRuConfigs = _cacheListProvider.GetMediaSets();
			foreach (var activityName in cacheListRuConfigs)
			{
				_activityNames.Enqueue(activityName);
			}

			_mediaDirectorySearchPaths.Enqueue(_mediaPathResolver.LocalMediaDirectory);
			DownloadMediaView.Show();

			// Intended to run in the background as the user progresses, but only takes a few milliseconds, it isn't worth the extra complexity to wire up the ContinueWith (that is thick) with the task completion events (that is thin).
			_mediaLocator.GetCommonMediaEntries()
				.ContinueWith(x => _commonMedia = x.Result, TaskContinuationOptions.ExecuteSynchronously);
		}

		private void OnFileDownloaded(object sender, FileDownloadedEventArgs args)
		{
			var isArchive = CompressionTypeUtil.GetCompressionType(args.Path) == CompressionType.zip;

			// For archives the expected size is the byte count itself, so only existence and the
			// on-disk size are checked. Single files must also match the size the server
			// advertised.
			if (!SingleFileMediaIsValid(isArchive ? args.BytesDownloaded : args.ExpectedSize, args.Path, args.BytesDownloaded))
			{
				if (isArchive)
				{
					FailedArchiveDownload(args.MediaSetName);
				}
				else
				{
					_logger.WarnFormat("Media was corrupt on download: {0}", args.Path);
					// The corrupt file and its hash entry are both removed before the retry, so
					// the next attempt starts from nothing.
					_file.Delete(args.Path);
					_downloadHash.Remove(args.Path);
					RequeueCorruptSingleFileDownload(args);
				}
			}
			else
			{
				if (isArchive)
				{
					SpawnUnarchiveThread(args.MediaSetName, args.Path);
				}

				CountAddComplete(args.MediaSetName);
				// An archive has to be completely unarchived from a temporary file location on another thread; it is not safe to queue the rest of the activity until we perfectly know all contents (this would cause a race condition with the IML file being created from the media retrieved from the archive). Therefore don't check AddsAreFinished, as it is impossible for the last archive to be extracted, let alone finished, on the same cycle that its download finishes.
				if (!isArchive && _activityMediaDownloadProgresses.ContainsKey(args.MediaSetName) && _activityMediaDownloadProgresses[args.MediaSetName].AddsAreFinished)
				{
					QueueImlForProcessing(args.MediaSetName);
				}
			}
		}

		private void OnDownloadSkipped(object sender, DownloadedSkippedEventArgs args)
		{
			CountAddComplete(args.MediaSetName);
			// Since the files operated on here are local and have no archives to extract; it is safe to check for AddsAreFinished to move straight on to processing the IML.
			if (_activityMediaDownloadProgresses.ContainsKey(args.MediaSetName) && _activityMediaDownloadProgresses[args.MediaSetName].AddsAreFinished)
			{
				QueueImlForProcessing(args.MediaSetName);
			}
		}

		private void SpawnUnarchiveThread(string mediaSetName, string path)
		{
			var unarchiveThread = new UnarchiveThread { MediaSetName = mediaSetName, Path = path, IsFailure = false };
			lock (_unarchiveThreads)
			{
				_unarchiveThreads.Add(unarchiveThread);
				StartNextUnarchiveThreads();
			}
		}

		private class UnarchiveThread
		{
			public string MediaSetName { get; set; }
			public string Path { get; set;  }
			public bool HasStarted { get; set; }
			public bool IsFailure { get; set; }
		}

		// Starts a max of SimultaneousUnarchiveThreads threads
		private void StartNextUnarchiveThreads()
		{
			// Callers must hold the lock on _unarchiveThreads, because this reads and indexes the
			// shared list.
			int totalActiveThreads = _unarchiveThreads.Count; // Encompasses things that aren't finished running and things that have not started running
			int totalRunningThreads = 0; // Encompasses any thread we've started, but not necessarily any threads that threw an exception
			// Entries that have started and failed do not count toward the limit of
			// SimultaneousUnarchiveThreads (4). With 4 running and 1 failed, the next unstarted
			// entry waits, but a failed slot frees room at once.
			for (int i = 0; i < totalActiveThreads; i++) // Keep a track of threads that haven't been started (ie - the lesser of N / 4 threads)
			{
				UnarchiveThread unarchiveThread = _unarchiveThreads[i];
				if (unarchiveThread.HasStarted)
				{
					if(!unarchiveThread.IsFailure) // If we've already started running the maximum number of threads, ignore threads that are about to throw exceptions and run other threads
						totalRunningThreads++;
					continue;
				}
				if (totalRunningThreads >= SimultaneousUnarchiveThreads)
					break;
				ThreadPool.QueueUserWorkItem(ignored => DoUnarchiveThread(unarchiveThread));
				// Marked as started under the lock, so a second call in the same cycle cannot
				// queue the same archive twice.
				unarchiveThread.HasStarted = true;
				totalRunningThreads++;
			}
		}

		private void DoUnarchiveThread(object state)
		{
			var unarchiveThread = (UnarchiveThread)state;
			_logger.DebugFormat("Unarchiving {0}: {1}", unarchiveThread.MediaSetName, unarchiveThread.Path);
			try
			{
				// Runs on a pool thread. Anything it touches outside the lock must tolerate the
				// main loop running at the same time.
				_mediaUnarchiver.UnarchiveMedia(unarchiveThread.Path);
				_logger.DebugFormat("Done unarchiving {0}: {1}", unarchiveThread.MediaSetName, unarchiveThread.Path);

				lock (_unarchiveThreads)
				{
					_unarchiveThreads.Remove(unarchiveThread);
					// The IML is queued only after extraction completes, because its media comes
					// out of the archive.
					QueueImlForProcessing(unarchiveThread.MediaSetName);
					_archivesExtracted++;
					StartNextUnarchiveThreads();
				}
			}
			catch (Exception)
			{
				// Failures are only flagged here. The main loop at line 449 retries them, so this
				// thread never mutates the download bookkeeping.
				unarchiveThread.IsFailure = true;
			}
			finally
			{
				// The temporary archive is deleted whether extraction succeeded or failed.
				_file.Delete(unarchiveThread.Path);
			}
		}

		private void FailedArchiveDownload(string mediaSet)
		{
			// The archive no longer counts toward the extraction percentage.
			_archiveTotalCount--;
			_logger.WarnFormat("FailedArchiveDownload {0}. Adding individual entries.", mediaSet);

			if (!_badArchives.Contains(mediaSet))
				_badArchives.Add(mediaSet);

			// Dropping the progress entry lets QueueNewAndDeprecatedMediaFromDiff accept the new
			// diff. Otherwise line 577 would ignore it.
			if (_activityMediaDownloadProgresses.ContainsKey(mediaSet))
				_activityMediaDownloadProgresses.Remove(mediaSet);

			// Re-queues the set for another diff. Because it is now in _badArchives, that diff
			// asks for individual files instead of the archive.
			_activityNames.Enqueue(mediaSet);
		}

		private void CountAddComplete(string mediaSetName)
		{
			if (_activityMediaDownloadProgresses.ContainsKey(mediaSetName))
			{
				_activityMediaDownloadProgresses[mediaSetName].CurrentAdds++;
			}
			else
			{
				_logger.WarnFormat("Got download progress from an unknown media set: {0}", mediaSetName);
			}
		}

		private void QueueImlForProcessing(string mediaSetName)
		{
			lock (_imlsToProcess)
			{
				_imlsToProcess.Add(mediaSetName);
			}
		}

		public virtual bool CacheMediaAndGetStatus(HashSet<Language> cachableLanguages, HashSet<Language> newLanguages)
		{
			// After Restart, nothing else runs until the queue has no active downloads. Only then
			// is it reset.
			if (_restarting)
			{
				// A little bit of a band-aid, but it will be much more straightforward to check here (what we are trying to reset).
				if (_downloadQueue.HasActiveDownloads)
					return false;

				_downloadQueue.Reset();
				_restarting = false;
			}

			if (_downloadQueue.IsRunning
					&& !DownloadMediaView.IsShowingError)
			{
				_downloadQueue.RefreshQueueAndCheckForCompletion();
				DownloadMediaView.LastQueued = _downloadQueue.LastQueued;
			}

			if (_activityNames.Count > 0 && _commonMedia != null)
			{
				// Dequeue an activity
				var activityName        = _activityNames.Dequeue();
				// If the download for a media set has failed once, do not attempt to grab archived media again. The only situation where we would want to do that is after a major code refactor or new process is instituted to download content in a more robust way
				var getArchived         = !_badArchives.Contains(activityName);

				// Once PreExistingLanguageMedia has decided the language is already cached, no
				// further diffs are requested.
				if (_languageMediaAlreadyCached)
					_logger.Debug("Skipping " + activityName + " due to the language media already being cached by another user");
				else {
					_mediaLocator.GetDiffForMediaSet(activityName, cachableLanguages, newLanguages, getArchived)
						.ContinueWith(x =>
						{
							var activityDiff = x.Result;

							if (activityDiff == null) return;

							var isIMLonly = !activityDiff.Adds.Any() && !activityDiff.Deletes.Any();

							// If there are no files to download, assume that diff values that were set are accurate and in-sync; therefore don't queue up another diff
							// This will also prevent a media set's diff from being queued up if another group has already queued it up and downloaded it first
							var existingLanguageFiles = activityDiff.Adds.Where(t => t.CompressionType == CompressionType.zip).ToList();
							foreach (var entry in existingLanguageFiles)
							{
								var path = _mediaPathResolver.GetLocalPath(entry.MD5 + CompressionType.zip.FileExtension());
								// A non-empty archive already on disk is unpacked in place instead
								// of downloaded. It is removed from Adds so it is not queued as
								// well.
								if (entry.CompressionType == CompressionType.zip && _file.Exists(path) && _file.GetSize(path) > 0)
								{
									_archiveTotalCount++;
									SpawnUnarchiveThread(entry.MediaSetName, path);
									// This removes from Adds while iterating
									// existingLanguageFiles, which is a separate copy made by
									// ToList, so the loop is unaffected.
									activityDiff.Adds.Remove(entry);
								}
							}

							if (activityDiff.Adds.Any() || activityDiff.Deletes.Any() || isIMLonly)
								QueueNewAndDeprecatedMediaFromDiff(activityName, activityDiff);

						}, TaskContinuationOptions.ExecuteSynchronously); // Don't jump to a new thread when completing this task. It might be different per platform, but currently the entire task execution is very quick.
				}
			}

			// Handles one orphaned IML per call. It waits until the common media set has loaded,
			// so shared files are never deleted.
			if (_orphanedImls.Count > 0 && _commonMedia != null) {
				var activityName = _orphanedImls.First().Key;
				var orphanedIMlFullPath = _orphanedImls.First().Value;

				using (var iml = new MemoryStream(_file.ReadAllBytes(orphanedIMlFullPath)))
				{
					// Delete each non-common media within the orphaned IML
					foreach (var obsoleteEntry in _mediaLocator.GetEntriesFromIMLFile(iml, cachableLanguages, activityName, false).ToList())
					{
						// If this obsolete entry is a common media file, do not delete it.
						// Also check _requiredMedia to see if the file has been dequeued for download yet (to make sure we don't delete a duplicate file)
						if (!_commonMedia.Contains(obsoleteEntry) && !_requiredMedia.ContainsKey(obsoleteEntry))
						{
							_logger.DebugFormat("Deleting orphaned media: {0}", obsoleteEntry.MD5 + obsoleteEntry.CompressionType.FileExtension());
							_file.Delete(_mediaPathResolver.GetLocalPath(GetFilenameWithExtension(obsoleteEntry)));
						}
					}
				}
				DownloadMediaView.HelpText = "There are a few Brightpath media files that you no longer need. We're doing a brief cleanup for you now.";

				// Delete the IML
				_logger.DebugFormat("Deleting orphaned IML: {0}", orphanedIMlFullPath);
				_file.Delete(orphanedIMlFullPath);

				_orphanedImls.Remove(activityName);
			}


			var remainingMediaToDownload = _requiredMedia.Where(x => !x.Value).Select(k => k.Key).ToList();
			if (remainingMediaToDownload.Count > 0)
			{
				DownloadMediaView.HelpText = "Brightpath is getting ready to download new media files.";
				// Scan while remainingMediaToDownload has remaining items to scan, but don't scan more than ExistingLanguageThreshold files per cycle
				var maxRemainingMediaCount = Math.Min(ExistingLanguageThreshold, remainingMediaToDownload.Count);
				for (int i = 0; i < maxRemainingMediaCount; i++)
				{
					var requiredEntry = remainingMediaToDownload[i];
					// Marking the entry true before queueing keeps it from being picked again on
					// the next call. It also stops line 371 from deleting it as orphaned.
					_requiredMedia[requiredEntry] = true;
					var url = GetFilenameWithExtension(requiredEntry);
					var path = _mediaPathResolver.GetLocalPath(url);
					BytesToDownload += requiredEntry.FileSize;
					var mediaSetName = requiredEntry.MediaSetName;
					int expectedSize = requiredEntry.FileSize;

					// Only archives count toward _archiveTotalCount, which is the denominator of
					// the extraction percentage.
					if (requiredEntry.CompressionType == CompressionType.zip)
						_archiveTotalCount++;

					QueueFileForDownload(url, path, mediaSetName, expectedSize);
				}
			}


			var cnt = _filesToDelete.Count;
			if (cnt > 0)
			{
				DownloadMediaView.HelpText = "There are a few Brightpath media files that you no longer need. We're doing a brief cleanup for you now.";
				// Delete up to 10 files per cycle
				for (int i = 0; i < Math.Min(10, cnt); i++)
				{
					var entry = _filesToDelete.Dequeue();
					var filename = GetFilenameWithExtension(entry);
					// Files are stored under a subfolder named by the first two characters of the
					// filename, e.g. "ab12.x" is at LocalMediaDirectory/ab/ab12.x. The filename
					// must have at least two characters.
					var path = Path.Combine(Path.Combine(_mediaPathResolver.LocalMediaDirectory, filename.Substring(0, 2)), filename);
					if (!_file.Delete(path))
					{
						_logger.InfoFormat("Tried to delete {0} from cache but it does not exist.", filename);
					}
					else
					{
						_logger.DebugFormat("Deleting obsolete file: {0}", filename);
					}

					// Counted whether or not the file existed, so a missing file still lets the
					// set finish.
					CountDeleteComplete(entry.MediaSetName);

					// Since the files operated on here are local and have no archives to extract; it is safe to check for DeletesAreFinished to move straight on to processing the IML.
					// But first, make sure that we have downloaded all adds as well. One of the unarchive threads could be last to finish, completing both the delete only (which triggers this counter), and the add threads simultaneously (which cannot finish their iml until the unarchive process is complete)
					if (_activityMediaDownloadProgresses.ContainsKey(entry.MediaSetName)
							&& _activityMediaDownloadProgresses[entry.MediaSetName].DeletesAreFinished
							&& _activityMediaDownloadProgresses[entry.MediaSetName].TotalAdds <= 0)
					{
						QueueImlForProcessing(entry.MediaSetName);
					}
				}
			}

			if (!DownloadMediaView.IsShowingError)
			{
				var stillUnarchiving = false;
				int extractionCount;
				lock (_unarchiveThreads)
				{
					// Failed extractions are converted back into per-file downloads here, on the
					// main loop, under the same lock that the workers use.
					_unarchiveThreads.Where(x => x.IsFailure).ToList().ForEach(x =>
					{
						FailedArchiveDownload(x.MediaSetName);
						_unarchiveThreads.Remove(x);
						StartNextUnarchiveThreads();
					});
					stillUnarchiving = _unarchiveThreads.Count > 0;
					extractionCount = _archivesExtracted;
				}

				if (_archiveTotalCount > 0 && !_requiredMedia.ContainsValue(false))
				{
					// Example: 3 of 4 archives extracted gives 75. This is shown only once every
					// required entry has been handed to the queue.
					var calcPCT = (int)Math.Floor(100d * extractionCount / _archiveTotalCount);
					DownloadMediaView.ExtractionProgress = Mathf.Clamp(calcPCT, 0, 100);
				}
				else
				{
					DownloadMediaView.ExtractionProgress = null;
				}

				bool hasImlsToProcess = HasImlsToProcess();
				if (hasImlsToProcess)
				{
					List<string> temp;
					lock (_imlsToProcess)
					{
						// Takes a snapshot and clears it under the lock, so unarchive threads can
						// keep adding while the copies below run.
						temp = _imlsToProcess.ToList();
						_imlsToProcess.Clear();
					}
					foreach (var iml in temp)
					{
						_mediaLocator.CopyBundledIMLToProcessedDirectory(iml).ContinueWith(x =>
						{
							if (!x.Result)
							{
								_logger.WarnFormat("Unable to copy bundled IML to processed directory after downloading all media: {0}", iml);
							}
							else
							{
								_logger.DebugFormat("Copied the bundled IML to processed directory: {0}", iml);
							}
						}, TaskContinuationOptions.ExecuteSynchronously); // Don't jump to a new thread when completing this task. It might be different per platform, but currently the entire task execution is very quick.
					}
				}

				if (_downloadQueue.IsRunning || stillUnarchiving)
				{
					// Example: 10 files queued in total with 4 still waiting gives floor(100 * 6 /
					// 10) = 60.
					var realPCT = (int)Math.Floor(100d * (_totalFilesToDownload - _downloadQueue.Count) / _totalFilesToDownload);
					DownloadMediaView.DownloadProgress = Mathf.Clamp(realPCT, 0, 100);
					DownloadMediaView.Update();
				}

				// Finished only when nothing is queued or unpacking, no IMLs, activities or
				// deletions are pending, and every orphaned IML has been cleaned up.
				var result =
					( !_downloadQueue.IsRunning || _downloadQueue.Count == 0 )
					&& ( !stillUnarchiving && !hasImlsToProcess && !_activityNames.Any() )
					&& !_filesToDelete.Any()
					&& !_orphanedImls.Any();
				if (result)
				{
					// The hash is cleared only on completion, so it stays valid for the whole run.
					_downloadHash.Clear();
					DownloadMediaView.Hide();
				}
				return result;
			}
			else
			{
				DownloadMediaView.DownloadProgress = null;
				DownloadMediaView.Update();
			}
			return false;
		}

		public void ClearCachedMedia()
		{
			DeleteFiles(_mediaPathResolver.LocalMediaDirectory);
		}

		public void ClearCachedIMLs()
		{
			DeleteFiles(_mediaPathResolver.GetImlsPath());
		}

		private void DeleteFiles(string dir)
		{
			if (_dirUtility == null)
			{
				_dirUtility = new DirectoryWrapper();
			}
			if (_dirUtility.Exists(dir))
			{
				_dirUtility.Delete(dir, true);
			}
		}

		private bool HasImlsToProcess()
		{
			lock (_imlsToProcess)
			{
				return _imlsToProcess.Any();
			}
		}

		private class ActivityMediaDownloadProgress
		{
			public int TotalAdds { get; set; }
			public int CurrentAdds { get; set; }

			public bool AddsAreFinished { get { return TotalAdds == CurrentAdds; } }

			public int TotalDeletes { get; set; }
			public int CurrentDeletes { get; set; }

			public bool DeletesAreFinished { get { return TotalDeletes == CurrentDeletes; } }
		}

		private void CountDeleteComplete(string mediaSetName)
		{
			if (_activityMediaDownloadProgresses.ContainsKey(mediaSetName))
			{
				_activityMediaDownloadProgresses[mediaSetName].CurrentDeletes++;
			}
			else
			{
				_logger.WarnFormat("Tried to delete from an unknown media set: {0}", mediaSetName);
			}
		}

		private void QueueNewAndDeprecatedMediaFromDiff(string activityName, IMLEntryDiff diff)
		{
			// A set that already has progress is skipped, so a repeated diff for it cannot double
			// the counts.
			if (!_activityMediaDownloadProgresses.ContainsKey(activityName))
			{
				_activityMediaDownloadProgresses.Add(activityName, new ActivityMediaDownloadProgress
				{
					TotalAdds = diff.Adds.Count,
					TotalDeletes = diff.Deletes.Count
				});
			}
			else
			{
				return;
			}

			var queuedFilesForDownload = false;
			foreach (var addedItem in diff.Adds)
			{
				if (!_requiredMedia.ContainsKey(addedItem))
				{
					queuedFilesForDownload = true;
					_requiredMedia.Add(addedItem, false);
				}
				else
				{
					// An entry already required by another set is downloaded only once. It is
					// taken off this set's total so AddsAreFinished does not wait for it.
					_activityMediaDownloadProgresses[activityName].TotalAdds--;
				}
			}

			var queuedFilesForDeletion = false;
			foreach (var deletedItem in diff.Deletes)
			{
				// If this is a common media file, do not delete it
				if (!_commonMedia.Contains(deletedItem))
				{
					_filesToDelete.Enqueue(deletedItem);
					queuedFilesForDeletion = true;
				}
				else
				{
					// Common media is never deleted, so it is taken off the expected delete count.
					_activityMediaDownloadProgresses[activityName].TotalDeletes--;
				}
			}

			// With nothing to add or delete, the set's IML can be processed at once.
			if (!queuedFilesForDeletion && !queuedFilesForDownload)
				QueueImlForProcessing(activityName);
		}

		private string GetFilenameWithExtension(IMLFileReader.IMLEntry entry)
		{
			return entry.MD5 + entry.CompressionType.FileExtension();
		}

		// Returns true to continue with the download; is also responsible for showing an error to the user
		protected bool SufficientDiskSpace()
		{
			var freeSpace = (long)DeviceUtilities.GetTotalFreeSpace();
			// -1 means the free space is unknown, and the download goes ahead.
			if (freeSpace == -1L) return true;

			_logger.DebugFormat("Bytes Available: {0}, Bytes Needed: {1}", freeSpace, BytesToDownload);

			if (freeSpace < BytesToDownload)
			{
				// BytesToDownload is cumulative, so this is the shortfall for everything queued so
				// far. Example: a shortfall of 3,000,000 bytes is about 2.86 MiB, shown as 3 MB.
				// Any shortfall under 1 MB is shown as 1.
				var mbToFree = Math.Round((double)((BytesToDownload - freeSpace) / 1048576f), 0);
				DownloadMediaView.ShowFailure(Restart, String.Format("You do not have enough available space on your device. Please free up {0} MB.", (mbToFree < 1 ? 1 : mbToFree)), String.Empty);
				return false;
			}

			return true;
		}

		private void QueueFileForDownload(string url, string path, string mediaSetName, int size)
		{
			// When adding a language, a file that is already valid on disk is not queued at all.
			if(PreExistingLanguageMedia(size, path)) return;

			// This is where adding back in the ability to fire off multiple webpage downloads (downloadqueues) could occur, a sepcific queue could be determined by some algorithm
			_downloadQueue.EnqueueEnd(url, path, mediaSetName, size, 2);

			// Removing this would allow us to always queue up simultaneous downloads in the background
			if (SufficientDiskSpace())
			{
				if (!_downloadQueue.IsRunning) _downloadQueue.Start();
			}
			else
			{
				// The entry stays enqueued, but the queue stops while the failure screen offers
				// Restart.
				_downloadQueue.Stop();
				return;
			}

			// Counts only files queued with enough disk space. This is the denominator of the
			// download percentage.
			_totalFilesToDownload++;
		}

		private bool PreExistingLanguageMedia(int expectedSize, string path)
		{
			if (!NewLanguage) return false;
			// More than 20 valid files means the language is treated as already cached by another
			// user. After that, this returns true and line 327 stops requesting diffs.
			_languageMediaAlreadyCached = (_existingLanguageAudio > ExistingLanguageThreshold);
			if (_languageMediaAlreadyCached) return true;
			
			// Because we assume some other user is in the process of caching a passed language, we don't need to check thousands of files not to download them. So once we have the threshold of files, justskip the rest
			if (SingleFileMediaIsValid(expectedSize, path, expectedSize)) 
				_existingLanguageAudio++;
			else
				_existingLanguageAudio -= 100000;
			return false;
		}

		private void RequeueFileForDownload(string url, string path, string mediaSetName, int size,
			int remaminingDownloads = 3)
		{
			_downloadQueue.EnqueueFront(url, path, mediaSetName, size, remaminingDownloads);
		}

		private void RequeueCorruptSingleFileDownload(FileDownloadedEventArgs args, string retryMessage = "Download of file '{0}' failed verification test. Retrying...", string failureMessage = "Download of file '{0}' failed verification test after maximum download attempts.")
		{
			// Strip the path
			var file = Path.GetFileName(args.Path);

			// The remaining attempts count down on each retry. The retry goes to the front so it
			// runs next.
			if (args.RemainingAttempts > 0) // We have lives left, requeue at the front of the queue
			{
				_logger.WarnFormat(retryMessage, file);
				RequeueFileForDownload(args.Url, args.Path, args.MediaSetName, args.ExpectedSize, args.RemainingAttempts - 1);
			}
			else // We have made up to max attempts of downloading this file, give up.
			{
				SomeFilesFailed = true;
				_logger.ErrorFormat(failureMessage, file);
				// A null sender and a non-archive event send this to the general failure screen.
				OnDownloadError(null, new DownloadErrorEventArgs(args.Url, args.MediaSetName, null));
			}
		}

		private bool SingleFileMediaIsValid(int expectedSize, string path, int bytesDownloaded)
		{
			// Valid means the file exists and both its on-disk size and the downloaded byte count
			// equal the expected size.
			return _file.Exists(path) && expectedSize == _file.GetSize(path) && expectedSize == bytesDownloaded;
		}
	}
}
