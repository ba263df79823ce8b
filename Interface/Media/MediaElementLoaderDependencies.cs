/*
 * Bundles the ten services that media element loaders use into one object. Each is set once in the
 * constructor and read through a public getter; the private setters are never used after
 * construction. Arguments are stored as given with no null checks, so a null passed in is returned
 * as null by its property. MediaPathResolver is taken as the concrete class, while the other nine
 * are interfaces.
 */
using Imagine.Activities.Media;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Imagine.Interface.Media
{
    /// <summary>
    /// The services every media element loader needs, handed to the loaders in one object.
    /// </summary>
    public class MediaElementLoaderDependencies
    {
        /// <summary>
        /// Each parameter maps to the property of the same name. Adding a service means adding a
        /// parameter, an assignment and a property here, and updating every call that builds this
        /// object.
        /// </summary>
        public MediaElementLoaderDependencies(ILogger logger, MediaPathResolver mediaPathResolver, IResourceLoader resourceLoader, IStub stub,
            IMediaServerChooser mediaServerChooser, IWebClientFactory webClientFactory, IApplication application, IMediaCacher mediaCacher,
            INetworkEvents networkEvents, ITarAnimationParser tarAnimationParser)
        {
            Logger = logger;
            MediaPathResolver = mediaPathResolver;
            ResourceLoader = resourceLoader;
            Stub = stub;
            MediaServerChooser = mediaServerChooser;
            WebClientFactory = webClientFactory;
            Application = application;
            MediaCacher = mediaCacher;
            NetworkEvents = networkEvents;
            TarAnimationParser = tarAnimationParser;
        }

        public ILogger Logger { get; private set; }

        public MediaPathResolver MediaPathResolver { get; private set; }

        public IResourceLoader ResourceLoader { get; private set; }

        public IStub Stub { get; private set; }

        public IMediaServerChooser MediaServerChooser { get; private set; }

        public IWebClientFactory WebClientFactory { get; private set; }

        public IApplication Application { get; private set; }

        public IMediaCacher MediaCacher { get; private set; }

        public INetworkEvents NetworkEvents { get; private set; }

        public ITarAnimationParser TarAnimationParser { get; private set; }
    }
}
