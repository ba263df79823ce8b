/*
 * Asks a fixed autolocate endpoint for media servers. It turns each string the dynamic data
 * provider parses from the response body into a MediaServer. A non-success status or empty content
 * logs a warning and yields an empty array.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviTix.Tasks;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Media
{
    public class AutoDiscoverMediaServerLocator : IMediaServerLocator
    {
        private readonly IRestClientFactory _restClientFactory;
        private readonly IDynamicDataProvider _dynamicDataProvider;
        private readonly ILogger _logger;

        public AutoDiscoverMediaServerLocator(IRestClientFactory restClientFactory, IDynamicDataProvider dynamicDataProvider, ILogger logger)
        {
            _restClientFactory = restClientFactory;
            _dynamicDataProvider = dynamicDataProvider;
            _logger = logger;
        }

        public Task<IEnumerable<MediaServer>> GetMediaServers()
        {
            _logger.Debug("Getting list of media servers from https://autolocate.mediahost.example/mediaservers");
            var restClient = _restClientFactory.Create(HttpVerb.GET, "https://autolocate.mediahost.example/mediaservers");
            // ExecuteSynchronously runs the mapping on whichever thread completes the request,
            // with no extra scheduling.
            return restClient.Execute().ContinueWith(task =>
            {
                if (task.Result.IsSuccess && !string.IsNullOrEmpty(task.Result.Content))
                {
                    _logger.DebugFormat("Recevied '{0}' back from mediaserver autolocate", task.Result.Content);
                    // Select is lazy, so the MediaServer objects are created only when the caller
                    // enumerates the result.
                    return _dynamicDataProvider.ToStringArray(task.Result.Content).Select(x => new MediaServer { Url = x });
                }
                else
                {
                    _logger.WarnFormat("Autolocate did not return any mediaservers. {0} {1} ", task.Result.StatusCode, task.Result.ErrorDetails);
                    return new MediaServer[0];
                }
            }, TaskContinuationOptions.ExecuteSynchronously);
        }
    }
}
