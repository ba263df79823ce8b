/*
 * Fetches and processes a settings bundle as one asynchronous task.
 */
using QuaviTix.Tasks;

namespace Imagine.Interface.Primitives
{
    public interface ISettingsProcessor
    {
        Task GetAndProcessSettingsBundle();
    }
}
