/*
 * Supplies the list of IML paths. It loads the embedded list JSON, plus an optional extra file,
 * into the dynamic data provider and reads the IMLS key. If that key is missing, it downloads the
 * list from a product-specific remote address, loads it into the same provider and reads the key
 * again. The returned task ends with the list or faults with a WebException.
 */
using System.Collections.Generic;
using System.Net;
using QuaviTix.Tasks;
using Imagine.Interface;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;

namespace Assets.Source.Framework.Factories
{
    public class IMLFileList : IImlFileList
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;
        private readonly ILogger _logger;
        private readonly IWebClientFactory _webClientFactory;
        private readonly IProductFeatureInfo _productFeatureInfo;

        public IMLFileList(IDynamicDataProvider dynamicDataProvider, ILogger logger, IWebClientFactory webClientFactory, IProductFeatureInfo productFeatureInfo)
        {
            _dynamicDataProvider = dynamicDataProvider;
            _logger = logger;
            _webClientFactory = webClientFactory;
            _productFeatureInfo = productFeatureInfo;
        }

        public Task<List<IMLPath>> GetIMLFileList(string imlFileListFilename = null)
        {
            var tcs = new TaskCompletionSource<List<IMLPath>>();

            // The optional file is loaded after the embedded list, into the same provider the IMLS
            // key is read from.
            _dynamicDataProvider.LoadJsonFile("IMLFileList/IMLFileList.json");
            if (imlFileListFilename != null)
            {
                _dynamicDataProvider.LoadJsonFile(imlFileListFilename);
            }

            var paths = GetPaths();

            // Null means the IMLS key could not be read from what was loaded.
            if (paths == null)
            {
                _logger.Debug("Could not retrieve an embedded IMLFileList locally, attempting DAM retrieval");
                // Local embedded IMLFileList.json is somehow corrupted. Look in the DAM.
                GetFromTheDam(tcs);
            }
            else
            {
                tcs.SetResult(paths);
            }

            return tcs.Task;
        }

        private List<IMLPath> GetPaths()
        {
            return _dynamicDataProvider.Get<List<IMLPath>>("IMLS");
        }

        private void GetFromTheDam(TaskCompletionSource<List<IMLPath>> tcs)
        {
            var imlFilename = "imlfilelist.json";
            var imlFileListBaseUrl = "https://dam.assets.example/imlfilelist/";

            // The Spanish product fetches its list from a separate base address.
            if (_productFeatureInfo.ProductFeature == Imagine.Interface.Enum.Product.Spanish)
                imlFileListBaseUrl = "https://espdam.assets.example/imlfilelist-spanish/";

            // Unlike the IML download in IMLFileFactory, this request carries no Retry flag.
            var uwc = _webClientFactory.Create(imlFileListBaseUrl + imlFilename, CallFlags.Interstitial | CallFlags.UnloadOnTimeout);
            uwc.CompletionTask.ContinueWith(x =>
            {
                if (x.Result.Error != null)
                {
                    NoIMLError(tcs, x.Result.Error);
                    return;
                }

                // The downloaded text goes into the same provider, so GetPaths rereads the IMLS
                // key from the combined data.
                _dynamicDataProvider.LoadJson(x.Result.Text);
                var paths = GetPaths();
                if (paths == null)
                {
                    // Error is null on this path, so the reason added to the messages is empty.
                    NoIMLError(tcs, x.Result.Error);
                    return;
                }

                _logger.Debug("Retrieved IMLFileList from the DAM");
                tcs.SetResult(paths);
            }, TaskContinuationOptions.ExecuteSynchronously);
        }

        private void NoIMLError(TaskCompletionSource<List<IMLPath>> task, string reason)
        {
            _logger.Error("Could not retrieve IMLFileList locally or from the DAM: " + reason);
            // Faulting the task lets IMLFileFactory.CreateBytes see IsFaulted and raise its
            // list-retrieval modal.
            task.SetException(new WebException("Could not retrieve IMLFileList locally or from the DAM:\n"+reason));
        }
        
    }
}
