/*
 * Finds the processed IML for an activity: MediaPathResolver supplies the path, and
 * GetProcessedIml opens that path for reading through the injected IFile, so both methods always
 * agree on the same file.
 */
using System.IO;
using Imagine.Activities.Media;
using QuaviTix;

namespace Imagine.Activities
{
    public class IMLLocator
    {
        private readonly MediaPathResolver _mediaPathResolver;
        private readonly IFile _file;

        public IMLLocator(MediaPathResolver mediaPathResolver, IFile file)
        {
            _mediaPathResolver = mediaPathResolver;
            _file = file;
        }

        public virtual Stream GetProcessedIml(string activityName)
        {
            return _file.OpenRead(_mediaPathResolver.GetProcessedImlPath(activityName));            
        }

        public string GetProcessedImlPath(string activityName)
        {
            return _mediaPathResolver.GetProcessedImlPath(activityName);
        }
    }
}
