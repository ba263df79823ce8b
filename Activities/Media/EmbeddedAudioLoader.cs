/*
 * Builds an AudioElement from resources bundled with the application. It reads both the raw bytes
 * of the embedded text asset and an audio clip from the same path. The element is created only
 * once, and then base Load signals completion.
 */
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.Media
{
    public class EmbeddedAudioLoader : EmbeddedMediaLoader
    {
        public EmbeddedAudioLoader(MediaElementLoaderDependencies dependencies, AudioRecord audioRecord) 
            : base(dependencies, audioRecord)
        {
        }

        public override void Load()
        {
            if (!CheckDownloadStatus())
            {
                var textAssetData = ResourceLoader.LoadTextAsset(EmbeddedPath);
                var atlasBytes = textAssetData.Bytes;
                IAudioClip audioClip = ResourceLoader.LoadClip(EmbeddedPath);
                MediaElement = new AudioElement(audioClip, atlasBytes);
            }

            base.Load();
        }
    }
}
