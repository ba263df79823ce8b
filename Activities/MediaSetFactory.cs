/*
 * Looks up a media set asynchronously. It asks the IML file factory for the activity's IML file. A
 * continuation that runs synchronously then takes the requested data set for the student's L1 and
 * L2 languages from that file. The returned task yields that IMediaSet.
 */
using QuaviTix;
using QuaviTix.Tasks;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Static;

namespace Imagine.Activities
{
    public class MediaSetFactory : IMediaSetFactory
    {
        private readonly IMLFileFactory _imlFileFactory;
        private readonly ILogger _logger;
        
        public MediaSetFactory(IMLFileFactory imlFileFactory, ILogger logger)
        {
            _imlFileFactory = imlFileFactory;
            _logger = logger;
        }
        
        public Task<IMediaSet> LookupMedia(string activityName, int dataSet, bool lookupActivityType = true)
        {
            _logger.DebugFormat("Getting Media Set: {0}-{1}", activityName, dataSet);
            var imlFileTask = _imlFileFactory.CreateImlFile(activityName, lookupActivityType);
            
            return imlFileTask.ContinueWith(x =>
            {
                // The IML file is disposed as soon as GetMediaSet returns.
                using (var imlFile = x.Result)
                {
                    _logger.DebugFormat("Finished getting Media Set: {0}-{1}", activityName, dataSet);
                    return imlFile.GetMediaSet(dataSet,Student.L1, Student.L2);
                }
            }, QuaviTix.Tasks.TaskContinuationOptions.ExecuteSynchronously);
        }
    }
}
