using QuaviTix.Tasks;

namespace Imagine.Framework.ServerCommunication
{
    /// <summary>
    /// Describes an object that can return server communication-compliant objects describing supported activities.
    /// </summary>
    public interface ISupportedActivitiesProvider
    {
        /// <summary>
        /// A hash computed for the supported activities JSON.
        /// </summary>
        Task<int> SupportedActivitiesHash { get; }

        /// <summary>
        /// The JSON containing the supported activity with  fields.
        /// </summary>
        Task<string> ClientActivitiesSupportedJson { get; }
    }
}
