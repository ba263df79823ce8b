/*
 * Caches media records in one dictionary per media kind, so callers can add records once and later
 * look them up by name, or by name and language for audio. AddRecord and AddMediaRecords route
 * each record into its dictionary by its MediaType, keeping the first record seen for a key. The
 * Lookup methods read those dictionaries and, on a miss, log it and, except for asset bundles,
 * return a placeholder record from the injected stub. GetMediaRecords flattens the dictionaries
 * into one list sorted by priority, and Dispose empties them once.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.Media
{
    /// <summary>
    ///     Collections of MediaRecord Keyed by Media Name
    ///     Can produce a MediaRecord for any cached media
    ///     Can produce a list of all MediaRecords
    /// </summary>
    public class MediaSet : IDisposable, IMediaSet
    {
        /// <summary>
        /// Receives a warning or debug line for each lookup miss.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Supplies the placeholder graphic, video, audio and animation records returned when a
        /// lookup misses.
        /// </summary>
        private readonly IStub _stub;
        /// <summary>
        /// Set by the first Dispose call so that later calls skip the clearing.
        /// </summary>
        private bool _disposed;

        public MediaSet(ILogger logger, IStub stub)
        {
            _logger = logger;
            _stub = stub;
            Audios = new Dictionary<AudioLookup, AudioRecord>();
            Graphics = new Dictionary<string, GraphicRecord>();
            Videos = new Dictionary<string, VideoRecord>();
            Animations = new Dictionary<string, AnimationRecord>();
            AssetBundles = new Dictionary<string, AssetBundleRecord>();
        }

        /// <summary>
        /// Audio is keyed by name plus oral language, so one media name can hold a separate record
        /// per language, with a null language for sound effects.
        /// </summary>
        public Dictionary<AudioLookup, AudioRecord> Audios { get; set; }

        public Dictionary<string, GraphicRecord> Graphics { get; set; }

        public Dictionary<string, VideoRecord> Videos { get; set; }

        public Dictionary<string, AnimationRecord> Animations { get; set; }

        public Dictionary<string, AssetBundleRecord> AssetBundles { get; set; }

        /// <summary>
        /// Orders records by ascending Priority and puts null entries first; for priorities 3, 1, 2
        /// the sorted order is 1, 2, 3. List.Sort is not stable, so records with equal priority may
        /// come out in any order.
        /// </summary>
        static int MediaRecordComparer(MediaRecord mr1, MediaRecord mr2)
        {
            if (mr1 == null && mr2 == null)
            {
                return 0;
            }

            if (mr1 == null)
            {
                return -1;
            }

            if (mr2 == null)
            {
                return 1;
            }

            return mr1.Priority.CompareTo(mr2.Priority);
        }

        #region IDisposable implementation

        /// <summary>
        /// Only an explicit Dispose (disposing true) empties the audio, graphic, video and
        /// animation dictionaries; repeated calls find _disposed set and do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    Audios.Clear();
                    Graphics.Clear();
                    Videos.Clear();
                    Animations.Clear();
                }

                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region IMediaSet implementation

        /// <summary>
        /// Builds a fresh list on each call, so callers may change the list without touching the
        /// dictionaries, though the records themselves are shared.
        /// </summary>
        public IEnumerable<MediaRecord> GetMediaRecords()
        {
            var result = new List<MediaRecord>();

            foreach (var audioRecord in Audios.Values)
            {
                result.Add(audioRecord);
            }

            foreach (var graphicRecord in Graphics.Values)
            {
                result.Add(graphicRecord);
            }

            foreach (var videoRecord in Videos.Values)
            {
                result.Add(videoRecord);
            }

            foreach (var animationRecord in Animations.Values)
            {
                result.Add(animationRecord);
            }

            foreach (var assetRecord in AssetBundles.Values)
            {
                result.Add(assetRecord);
            }

            // Sorting puts the lowest Priority values first, whatever the media kind.
            result.Sort(MediaRecordComparer);

            return result;
        }

        public GraphicRecord LookupGraphic(string mediaName)
        {
            GraphicRecord graphic;

            // On a miss, logs a warning and returns the stub's placeholder graphic instead.
            if (!Graphics.TryGetValue(mediaName, out graphic))
            {
                _logger.Warning(string.Format("No record for graphic {0}", mediaName));
                graphic = _stub.Graphic;
            }

            return graphic;
        }

        public VideoRecord LookupVideo(string mediaName)
        {
            VideoRecord video;

            if (!Videos.TryGetValue(mediaName, out video))
            {
                _logger.Warning(string.Format("No record for video {0}", mediaName));
                video = _stub.Video;
            }

            return video;
        }

        public AssetBundleRecord LookupAssetBundle(string mediaName)
        {
            AssetBundleRecord assetBundle;

            // Unlike the other lookups there is no stub fallback: on a miss the warning is logged
            // and the out value, null, is returned, so callers must handle null.
            if (!AssetBundles.TryGetValue(mediaName, out assetBundle))
            {
                _logger.Warning(string.Format("No record for asset bundle {0}", mediaName));
            }

            return assetBundle;
        }

        /// <summary>
        ///     Looks up an audio record to use. Missing optional audio that is not in L2
        ///     falls back to English audio; otherwise the stub audio is returned and the miss is logged.
        /// </summary>
        /// <param name="mediaName">the name of the media audio that is going to get played</param>
        /// <param name="oralLanguage">specifies the language request for the audio, or null for sfx</param>
        /// <param name="requirement">determines whether no audio is a warning or Debug</param>
        /// <returns>a Record of the audio item</returns>
        public AudioRecord LookupAudio(string mediaName, Language? oralLanguage, AudioRequirement requirement)
        {
            AudioRecord audio;
            // Set when neither the requested language nor the English fallback can supply a
            // record.
            bool inError = false;

            if (!Audios.TryGetValue(new AudioLookup(mediaName, oralLanguage), out audio))
            {
                // There is no English fallback when the request is already for L2 or the
                // requirement is anything other than None. Example: a missing ES clip with L2 = EN
                // and requirement None retries as (name, EN), while the same miss with L2 = ES
                // goes straight to the stub. A null (sfx) language never equals L2 here, so a
                // missing sfx with requirement None also retries under EN.
                if ((oralLanguage == Student.L2) || requirement != AudioRequirement.None)
                {
                    inError = true;
                }
                else
                {
                    if (
                        Audios.TryGetValue(new AudioLookup(mediaName, Language.EN), out audio))
                    {
                        _logger.DebugFormat("Using English audio for {0} because no translation exists", mediaName);
                    }
                    else
                    {
                        inError = true;
                    }
                }
            }

            if (inError)
            {
                var msg = string.Format(
                    "No record for {0} audio {1}",
                    oralLanguage == null ? "Sfx" : oralLanguage.ToString(),
                    mediaName);

                // Misses for audio with requirement None are logged as warnings; misses under any
                // other requirement are logged only at debug level.
                if (requirement == AudioRequirement.None)
                {
                    _logger.Warning(msg);
                }
                else
                {
                    _logger.Debug(msg);
                }

                // Each error path returns the stub's placeholder audio.
                audio = _stub.Audio;
            }

            return audio;
        }

        public AnimationRecord LookupAnimation(string mediaName)
        {
            AnimationRecord animation = null;

            if (!Animations.TryGetValue(mediaName, out animation))
            {
                _logger.Warning(string.Format("No record for animation {0}", mediaName));
                animation = _stub.Animation;
            }

            return animation;
        }

        /// <summary>
        /// Records are added in sequence order, so when the sequence holds duplicate keys the
        /// earliest one is kept.
        /// </summary>
        public void AddMediaRecords(IEnumerable<MediaRecord> mediaRecords)
        {
            foreach (var mr in mediaRecords)
            {
                AddRecord(mr);
            }
        }

        public void AddRecord(MediaRecord record)
        {
            // A record whose runtime class does not match its MediaType fails the as cast and is
            // dropped without notice, as is any MediaType that has no case here.
            switch (record.MediaType)
            {
                case MediaType.Animation:
                    var anim = record as AnimationRecord;

                    if (anim != null)
                    {
                        // The first record for a name wins; later records with the same name are
                        // ignored, not replaced.
                        if (!Animations.ContainsKey(anim.Name))
                        {
                            Animations.Add(anim.Name, anim);
                        }
                    }

                    break;

                case MediaType.Audio:
                    var audio = record as AudioRecord;
                    if (audio != null)
                    {
                        // Duplicates are judged per name and language, so the same name in EN and
                        // in ES stores two records.
                        if (!Audios.ContainsKey(new AudioLookup(audio.Name, audio.OralLanguage)))
                        {
                            Audios.Add(new AudioLookup(audio.Name, audio.OralLanguage), audio);
                        }
                    }

                    break;

                case MediaType.Graphic:
                    var graphic = record as GraphicRecord;
                    if (graphic != null)
                    {
                        if (!Graphics.ContainsKey(graphic.Name))
                        {
                            Graphics.Add(graphic.Name, graphic);
                        }
                    }

                    break;

                case MediaType.Video:
                    var video = record as VideoRecord;
                    if (video != null)
                    {
                        if (!Videos.ContainsKey(video.Name))
                        {
                            Videos.Add(video.Name, video);
                        }
                    }

                    break;

                case MediaType.AssetBundle:
                    var ab = record as AssetBundleRecord;
                    if (ab != null)
                    {
                        if (!AssetBundles.ContainsKey(ab.Name))
                        {
                            AssetBundles.Add(ab.Name, ab);
                        }
                    }
                    break;
            }
        }

        #endregion
    }
}
