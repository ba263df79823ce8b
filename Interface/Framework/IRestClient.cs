using Imagine.Interface.Primitives;
using QuaviTix.Tasks;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One REST call: set the verb, URL, body and headers, then Execute.
    /// </summary>
    public interface IRestClient
    {
        string Url { get; set; }
        HttpVerb HttpVerb { get; set; }
        byte[] RequestBody { get; set; }
        void AddHeader(string name, string value);

        /// <summary>
        /// Clients implement one of the two Execute forms; each default passes to the other.
        /// Without flags the primary server is used with read and write fallback.
        /// </summary>
        Task<RestResponse> Execute()
        {
            return Execute(CallFlags.UsePrimary | CallFlags.ReadFallback | CallFlags.WriteFallback);
        }

        Task<RestResponse> Execute(CallFlags callFlags)
        {
            return Execute();
        }
    }
}
