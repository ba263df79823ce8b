/*
 * Declares a catalogue of media records: audio keyed by AudioLookup, and graphics, videos and
 * animations keyed by name. Each kind, as well as asset bundles, has its own lookup. Audio lookup
 * also takes an optional oral language and a requirement, None by default. Records can be added in
 * bulk or enumerated together.
 */
using Imagine.Interface.Enum;
using QuaviTix;
using System.Collections.Generic;

namespace Imagine.Interface.Media
{
    public interface IMediaSet
    {
        Dictionary<AudioLookup, AudioRecord> Audios { get; set; }
        Dictionary<string, GraphicRecord> Graphics { get; set; }
        Dictionary<string, VideoRecord> Videos { get; set; }
        Dictionary<string, AnimationRecord> Animations { get; set; }
        void Dispose();
        IEnumerable<MediaRecord> GetMediaRecords();
        GraphicRecord LookupGraphic(string mediaName);
        VideoRecord LookupVideo(string mediaName);
        AssetBundleRecord LookupAssetBundle(string mediaName);
        AudioRecord LookupAudio(string mediaName, Language? oralLanguage = null, AudioRequirement requirement = AudioRequirement.None);
        AnimationRecord LookupAnimation(string mediaName);
        void AddMediaRecords(IEnumerable<MediaRecord> mediaRecords);
    }
}
