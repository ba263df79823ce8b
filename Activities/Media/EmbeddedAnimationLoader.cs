/*
 * Loads an animation packaged with the application. The embedded text asset's bytes are parsed by
 * the tar animation parser into an AnimationElement, with the shared stub passed along. Base Load
 * then fires completion.
 */
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Uniject;

namespace Imagine.Activities.Media
{
    public class EmbeddedAnimationLoader : EmbeddedMediaLoader
    {
        private readonly ITarAnimationParser _tarAnimationParser;

        public EmbeddedAnimationLoader(MediaElementLoaderDependencies dependencies, AnimationRecord animationRecord)
            :base(dependencies, animationRecord)
        {
            _tarAnimationParser = dependencies.TarAnimationParser;
        }

        public override void Load()
        {
            // CheckDownloadStatus turns true once MediaElement is set. Repeat Load calls therefore
            // reuse the element and only re-fire completion.
            if (!CheckDownloadStatus())
            {
                var textAssetData = ResourceLoader.LoadTextAsset(EmbeddedPath);
                var atlasBytes = textAssetData.Bytes;
                MediaElement = new AnimationElement(_tarAnimationParser, atlasBytes, Stub);
            }

            base.Load();
        }
    }
}
