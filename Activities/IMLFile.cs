/*
 * Parses IML bytes into media entries and data set numbers, then builds per-data-set media lookups
 * from them. The constructor reads the entries, limited to the student's two languages, and then
 * the completed-data-set list from the same reader. It supplies a default for that list and
 * derives DataSets; any failure leaves the entries and both arrays empty. GetMediaSet filters the
 * stored entries by data set and language and files each into the audio, graphic, animation, video
 * or asset bundle dictionary of a new MediaSet. Dispose only drops the two arrays.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Imagine.Interface.Framework;
using Imagine.Activities.Media;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Static;
using Imagine.Interface.Unity3D;
using Imagine.Interface.Unity3D.Activities;
using Uniject;
using UnityEngine;
using Object = UnityEngine.Object;
using ILogger = Imagine.Interface.Framework.ILogger;

namespace Imagine.Activities
{
    public class IMLFile : IDisposable
    {

        private readonly ILogger _logger;

        public string Version { get; private set; }
        private short[] _dataSets;
        public short[] DataSets { get { return _dataSets; } }

        private short[] _completedDataSets;
        public short[] CompletedDataSets { get { return _completedDataSets; } }

        /// <summary>
        /// These statics are shared by every instance, so changing AudioCompressionType or
        /// VideoCompressionType changes which entries GetMediaSet treats as audio or accepts as
        /// video.
        /// </summary>
        public static CompressionType AudioCompressionType = CompressionType.AudioPCM;
        public static CompressionType VideoCompressionType = CompressionType.VideoH264;
        public static CompressionType AssetBundleCompressionType = CompressionType.AssetBundleBrotli;

        private readonly IEnumerable<IMLFileReader.IMLEntry> _imlEntries;
        private readonly IStub _stub;

        public IMLFile(byte[] imlBytes, ILogger logger, IMLFileReader fileReader, IStub stub, string imlFileName = null)
        {
            _logger = logger;
            _stub = stub;
            try
            {
                using (MemoryStream memoryStream = new MemoryStream(imlBytes))
                {
                    using (BinaryReader imlReader = new BinaryReader(memoryStream))
                    {
                        // ToList reads every entry now, while the stream is still open. The
                        // completed data sets are read afterwards from the same reader, so this
                        // order must be kept.
                        _imlEntries = fileReader.ReadIMLFile(imlReader, new HashSet<Language>{ Student.L1, Student.L2 }, String.Empty).ToList();
                        _completedDataSets = fileReader.RetrieveCompletedDatasetsFromIML(imlReader);

                        // completed dataset is an optional part of IML file and can return empty. If that is the case 
                        // assume 0 is complete otherwise dataset will be deemed incomplete
                        if (_completedDataSets == null || _completedDataSets.Length == 0) 
                        { 
                            _completedDataSets = new short[1]; 
                            _completedDataSets[0] = 0; 
                        }

                        // Must run after _completedDataSets is set, because it reads that array
                        // and can replace it.
                        PopulateDataSetsFromMediaEntries();
                    }
                }
            }
            catch (Exception ex)
            {
                if (imlFileName == null)
                    imlFileName = "[null]";

                string fileName = imlFileName;
                _logger.WarnFormat("Unable to parse IML: {0}", fileName);
                _logger.Exception(ex);

                // After a parse failure the object stays usable: the entries and both arrays are
                // empty, so GetMediaSet returns an empty set.
                _imlEntries = new List<IMLFileReader.IMLEntry>();

                _dataSets = new short[0];
                _completedDataSets = new short[0];
            }
        }

        // This is for when there is no dataset file for default ILD overrides. Default ILD overrides 
        // do not have datasets so we should assume dataset 0
        private void PopulateDataSetsFromMediaEntries()
        {
            // Collects each distinct non-null DataSet from the entries in first-seen order.
            var dataSets = new List<short>();
            foreach (var media in _imlEntries)
            {
                if (media.DataSet != null)
                {
                    if (!dataSets.Contains((short) media.DataSet))
                    {
                        dataSets.Add((short) media.DataSet);
                    }
                }
            }
            
            // only add dataset 0 if there is no ILD
            if (_completedDataSets.Count() == 1 && _completedDataSets[0] == 0 && dataSets.Any())
            {
                // Drops the default [0] when the entries name their own data sets. Example:
                // entries with data sets 3 and 5 and completed [0] give completed [] and DataSets
                // [3, 5]. When no entry has a data set, both stay [0].
                _completedDataSets = new short[0];
            }
        
            // Completed data sets are appended after the entry ones, skipping repeats: entries {3,
            // 5} and completed [5, 7] give DataSets [3, 5, 7].
            foreach (short completeDataset in _completedDataSets)
            {
                if (!dataSets.Contains(completeDataset))
                {
                    dataSets.Add(completeDataset);
                }
            }
            _dataSets = dataSets.ToArray();
        }

        public IMediaSet GetMediaSet(int dataSet, Language? studentL1, Language? studentL2)
        {
            // A new MediaSet is built on each call; nothing is cached between calls.
            MediaSet mediaSet = new MediaSet(_logger, _stub);
            foreach (var media in _imlEntries)
            {
                try
                {

                    // Entries without a data set or language pass these filters and appear in
                    // every set. The language filter uses the passed L1 and L2, either of which
                    // may be null.
                    if (media.DataSet != null && media.DataSet != dataSet)
                        continue;

                    if (media.Language != null && media.Language != studentL1 && media.Language != studentL2)
                        continue;

                    // Stored file names are the MD5 plus this extension, except for animations,
                    // which use .sil.
                    var sourceId = media.CompressionType.FileExtension();
                    
                    if (media.CompressionType == AudioCompressionType)
                    {
                        // Audio is keyed by name and language together, so one name may have one
                        // clip per language. A repeat of the same pair is logged and the first one
                        // kept.
                        if (mediaSet.Audios.ContainsKey(new AudioLookup(media.MediaName, media.Language)))
                        {
                            //Removing Duplicates expections 
                            _logger.Error("Ambiguous media reference (Audio: " + media.MediaName + " has multiple DAM entries linked to the same DataSet)");
                        }
                        else
                        {
                            mediaSet.Audios.Add(new AudioLookup(media.MediaName, media.Language), 
                                new AudioRecord(media.Priority, media.MediaName, media.MD5 + sourceId, media.FileSize, media.Language));

                        }
                        continue;
                    }

                    // skip resources that are for language two since apparently no more
                    if (media.Language != null && media.Language != Student.L1)
                        continue;

                    // From here on, only language-neutral entries or those in the static
                    // Student.L1 remain; the studentL1 parameter is not consulted. Compression
                    // types not listed fall through the switch and are ignored.
                    switch (media.CompressionType)
                    {
                        case CompressionType.ImageJpeg:
                        case CompressionType.ImagePng:
                            // As in every branch, a repeated name is logged and the first entry
                            // read wins.
                            if (mediaSet.Graphics.ContainsKey(media.MediaName))
                            {
                                //Removing Duplicates expections
                                _logger.Error("Ambiguous media reference (Graphic: " + media.MediaName + " has multiple DAM entries linked to the same DataSet)");
                            }
                            else
                            {
                                mediaSet.Graphics.Add(media.MediaName, 
                                    new GraphicRecord(media.Priority, media.MediaName, media.MD5 + sourceId, media.FileSize));
                            }
                            break;

                        case CompressionType.Animation:
                            if (mediaSet.Animations.ContainsKey(media.MediaName))
                            {
                                //Removing Duplicates expections 
                                _logger.Error("Ambiguous media reference (Animation: " + media.MediaName + " has multiple DAM entries linked to the same DataSet)");
                            }
                            else
                            {
                                mediaSet.Animations.Add(media.MediaName, 
                                    new AnimationRecord(media.Priority, media.MediaName, media.MD5 + ".sil", media.FileSize));
                            }
                            break;

                        case CompressionType.VideoVP8:
                        case CompressionType.VideoH264:
                            // Only the codec selected by the static VideoCompressionType is added;
                            // an entry with the other codec is skipped without a log.
                            if (media.CompressionType == VideoCompressionType)
                            {
                                if (mediaSet.Videos.ContainsKey(media.MediaName))
                                {
                                    //Removing Duplicates expections 
                                    _logger.Error("Ambiguous media reference (Video: " + media.MediaName + " has multiple DAM entries linked to the same DataSet)");
                                }
                                else
                                {
                                    mediaSet.Videos.Add(media.MediaName, 
                                        new VideoRecord(media.Priority, media.MediaName, media.MD5 + sourceId, media.FileSize));
                                }
                            }
                            break;

                        // All asset bundle variants share one dictionary keyed only by name, so
                        // two platform variants with the same name count as a duplicate.
                        case CompressionType.Map2dBundle:
                        case CompressionType.Map2dBundleAndroid:
                        case CompressionType.AssetBundleBrotli:
                        case CompressionType.AssetBundleBrotliAndroid:
                        case CompressionType.AssetBundleBrotliIos:
                        case CompressionType.AssetBundleBrotliOsx:
                            
                            if (mediaSet.AssetBundles.ContainsKey(media.MediaName))
                            {
                                //Removing Duplicates expections 
                                _logger.Error("Ambiguous media reference (AssetBundle: " + media.MediaName + " has multiple DAM entries linked to the same DataSet)");
                            }
                            else
                            {
                                mediaSet.AssetBundles.Add(media.MediaName,
                                    new AssetBundleRecord(media.Priority, media.MediaName, media.MD5 + sourceId, media.FileSize));
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Exception(ex);
                    _logger.ErrorFormat("GetMediaSet Exception: [{0} {1}] Lookup failed", media.MediaName, media.Language);
                    // Rethrowing ends the whole call, so one failing entry yields no MediaSet at
                    // all.
                    throw;
                }
            }
            
            return mediaSet;
        }

        public void Dispose()
        {
            // After this, DataSets and CompletedDataSets return null. The stored entries are kept,
            // since that field is readonly.
            _dataSets = null;
            _completedDataSets = null;
        }
    }

}
