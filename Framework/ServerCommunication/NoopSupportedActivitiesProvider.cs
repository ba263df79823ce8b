/*
 * Reports no supported activities: the hash is 0 and the JSON is an empty string, each returned as
 * an already completed task.
 */
using Imagine.Interface.Framework;
using QuaviTix.Tasks;

namespace Imagine.Framework.ServerCommunication
{
    public class NoopSupportedActivitiesProvider : ISupportedActivitiesProvider
    {
        public Task<int> SupportedActivitiesHash
        {
            get { return Task.FromResult(0); }
        }

        public Task<string> ClientActivitiesSupportedJson
        {
            get { return Task.FromResult(string.Empty); }
        }
    }
}
