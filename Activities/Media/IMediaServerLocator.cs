/*
 * Gets the available MediaServer entries asynchronously through a QuaviTix task.
 */
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.Tasks;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Media
{
    public interface IMediaServerLocator
    {
        Task<IEnumerable<MediaServer>> GetMediaServers();
    }
}
