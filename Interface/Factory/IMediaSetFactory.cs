/*
 * Asynchronously looks up an activity's media set; the dataset defaults to 1.
 */
using Imagine.Interface.Media;
using QuaviTix.Tasks;

namespace Imagine.Interface.Factory
{
    public interface IMediaSetFactory
    {
        Task<IMediaSet> LookupMedia(string activityName, int dataSet = 1, bool lookupActivityType = true);
    }
}
