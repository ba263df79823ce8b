/*
 * Gets the IML file bytes for an activity and wraps them for callers. CreateBytes fetches the IML
 * file list and picks the entry matching the normalized activity name. It returns cached bytes
 * keyed by the entry's MD5, or otherwise downloads from the server the chooser picks, moving to
 * another server after a failure. CreateImlFile wraps the bytes in an IMLFile, and CreateCommon
 * parses the CommonMedia entries. On the failure paths that raise a modal through the problem
 * notifier, the returned task is not completed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuaviTix;
using QuaviTix.Tasks;
using QuaviTix.Web;
using Imagine.Interface;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using ProblemType = Imagine.Interface.Framework.ProblemType;
using UnityWebClient = Uniject.Impl.UnityWebClient;

namespace Imagine.Activities
{
    public class IMLFileFactory
    {
        private readonly ILogger _logger;
        private readonly IStub _stub;
        private readonly IWebClientFactory _webClientFactory;
        private readonly IImlFileList _imlFileList;
        private readonly IMediaServerChooser _mediaServerChooser;
        private readonly CommonFileReader _commonFileReader;
        private readonly ICacheContainer _cacheContainer;
        private readonly IFile _file;
        private readonly IProblemNotifier _problemNotifier;

        public IMLFileFactory(ILogger logger, IStub stub, IWebClientFactory webClientFactory,
            IImlFileList imlFileList, IMediaServerChooser mediaServerChooser, CommonFileReader commonFileReader, ICacheContainer cacheContainer, IFile file, IProblemNotifier problemNotifier)
        {
            _logger = logger;
            _stub = stub;
            _webClientFactory = webClientFactory;
            _imlFileList = imlFileList;
            _mediaServerChooser = mediaServerChooser;
            _commonFileReader = commonFileReader;
            _cacheContainer = cacheContainer;
            _file = file;
            _problemNotifier = problemNotifier;
        }

        public Task<IMLFile> CreateImlFile(string activityName, bool lookupActivityType = true, string imlFileListFilename = null)
        {
            var tcs = new TaskCompletionSource<IMLFile>();
            CreateBytes(activityName, lookupActivityType, imlFileListFilename).ContinueWith(x =>
            {
                // The IMLFile receives the normalized name, not the raw activityName.
                var fixedActivityName = GetFixedActivityName(activityName, lookupActivityType);
                var result = new IMLFile(x.Result, _logger, 
                    new IMLFileReader(IMLFile.AudioCompressionType, IMLFile.VideoCompressionType, IMLFile.AssetBundleCompressionType), _stub, fixedActivityName);
                tcs.SetResult(result);
            }, TaskContinuationOptions.ExecuteSynchronously);
            
            return tcs.Task;
        }

        public Task<IEnumerable<IMLFileReader.IMLEntry>> CreateCommon()
        {
            var tcs = new TaskCompletionSource<IEnumerable<IMLFileReader.IMLEntry>>();
            // CommonMedia goes through the type lookup too; if no activity type maps to it, the
            // name comes back unchanged and the list entry matched is commonmedia.
            CreateBytes("CommonMedia").ContinueWith(x =>
            {
                var memoryStream = new MemoryStream(x.Result);
                var result = _commonFileReader.Read(memoryStream);
                tcs.SetResult(result);
            }, TaskContinuationOptions.ExecuteSynchronously);

            return tcs.Task;
        }

        public virtual Task<byte[]> CreateBytes(string activityName, bool lookupActivityType = true, string imlFileListFilename = null)
        {
            var tcs = new TaskCompletionSource<byte[]>();
            _imlFileList.GetIMLFileList(imlFileListFilename).ContinueWith(x =>
            {
                // A faulted list task is logged and shown as a modal, and tcs is left incomplete.
                if(x.IsFaulted){
                    _logger.Error(x.Exception.Message);
                    _problemNotifier.ProblemHappening("IML:IMLFileList", ProblemType.Show588Modal, new StaticTroubleshootingInfo("Unable to retrieve IML file list.\n" + x.Exception.Message));
                }
                else{
                    StartIMLRetrieval(activityName, lookupActivityType, x.Result, tcs);
                }
            }, TaskContinuationOptions.ExecuteSynchronously);

            return tcs.Task;
        }

        private void StartIMLRetrieval(string activityName, bool lookupActivityType,
            IEnumerable<IMLPath> imlPaths, TaskCompletionSource<byte[]> tcs)
        {
            var fixedActivityName = GetFixedActivityName(activityName, lookupActivityType);

            // Only the entry name is lowercased here because the fixed name is already lowercase.
            // SingleOrDefault throws if two entries match, and it gives null if none does.
            var pathObject = imlPaths.SingleOrDefault(x => x.ActivityName.ToLower() == fixedActivityName);

            if (pathObject == null)
            {
                var errorMessage = "There is no known IML for the activity or the activity isn't included in this product: " + activityName;
                _logger.Error(errorMessage);
                _problemNotifier.ProblemHappening("IML:NoIML", ProblemType.Show588Modal, new StaticTroubleshootingInfo(errorMessage));
                return;
            }

            string tempCachePath;
            // The cache is keyed by the file's MD5, so a hit returns local bytes and makes no
            // network request.
            if (_cacheContainer.TryGetFilePath(pathObject.Md5, out tempCachePath))
            {
                tcs.SetResult(_file.ReadAllBytes(tempCachePath));
                return;
            }

            AttemptDownload(activityName, tcs, pathObject);
        }

        private void AttemptDownload(string activityName, TaskCompletionSource<byte[]> tcs, IMLPath pathObject)
        {
            _mediaServerChooser.GetBestMediaServer(pathObject.Md5, mediaServerUri =>
            {
                // The MD5 is resolved as a relative path against the server URI. Under Uri rules,
                // a base URI without a trailing slash has its last segment replaced rather than
                // extended.
                var url = new System.Uri(mediaServerUri, pathObject.Md5).AbsoluteUri;

                // The request is made with retry, interstitial and unload-on-timeout flags.
                var uwc = _webClientFactory.Create(url, CallFlags.Retry | CallFlags.Interstitial | CallFlags.UnloadOnTimeout);
                uwc.CompletionTask.ContinueWith(x =>
                {
                    if (x.Result.Error != null)
                    {
                        _logger.WarnFormat("Failed downloading IML for activity {0} due to error: {1} downloading {2}",
                            activityName, x.Result.Error, url);

                        // A failure on this one fixed host ends the attempts with a modal; a
                        // failure on any other host clears the chosen server and recurses, so the
                        // chooser can pick another.
                        if (url.Contains("umedia.mediaserver.example"))
                        {
                            _problemNotifier.ProblemHappening("IML:" + pathObject.Md5, ProblemType.Show588Modal, new StaticTroubleshootingInfo("Unable to retrieve IML file located at\n  " + url + "\n  Error: " + x.Result.Error));
                        }
                        else
                        {
                            // Try the next set of mediaServers
                            _mediaServerChooser.ClearBestMediaServer();
                            AttemptDownload(activityName, tcs, pathObject);
                        }
                        return;
                    }
                    tcs.SetResult(x.Result.Bytes);


                }, TaskContinuationOptions.ExecuteSynchronously);
            });
        }

        /// <summary>
        /// Lowercases the name, removes test_ and cuts at the first double underscore, so
        /// Test_TheSeq__2 becomes theseq. When lookupActivityType is true, that result is discarded
        /// and the lowercased filename helper result for the original name is returned instead.
        /// </summary>
        public static string GetFixedActivityName(string activityName, bool lookupActivityType)
        {
            var fixedActivityName = activityName.ToLower().Replace("test_", string.Empty);
            var pos = fixedActivityName.IndexOf("__");
            if (pos != -1)
            {
                fixedActivityName = fixedActivityName.Substring(0, pos);
            }
            return lookupActivityType ? Helpers.ActivityFilenameHelpers.GetActivityFilename(activityName).ToLower() : fixedActivityName;
        }
    }
}
