/*
 * Wraps the callback-based locator in a task so MediaServerChooser can chain a continuation. Each
 * institution server is converted to a MediaServer with the same URL and priority.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Business.Model;
using QuaviTix.Tasks;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;

namespace Imagine.Activities.Media
{
    public class MediaServerLocatorTaskAdapter : IMediaServerLocator
    {
        private readonly MediaServerLocator _locator;

        public MediaServerLocatorTaskAdapter(MediaServerLocator locator)
        {
            _locator = locator;
        }

        public Task<IEnumerable<MediaServer>> GetMediaServers()
        {
            var tcs = new TaskCompletionSource<IEnumerable<MediaServer>>();
            _locator.GetMediaServers(servers =>
            {
                // The projection is lazy: new MediaServer objects are built each time the result
                // is enumerated.
                tcs.SetResult(servers.Select(s => new MediaServer { Url = s.Url, Priority = s.Priority }));
            });
            return tcs.Task;
        }
    }
}
