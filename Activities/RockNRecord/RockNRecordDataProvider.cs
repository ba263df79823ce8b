/*
 * Builds a RockNRecordData for one dataset from dynamic JSON. The provider fetches the dataset's
 * top-level dictionary, its Dataset name is read, and each entry of its PhraseDatas array is
 * turned into a PhraseData. The JSON-taking constructor loads that text into the injected provider
 * before any lookup, while the other constructor relies on whatever the provider already holds.
 */
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.RockNRecord
{
    public class RockNRecordDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public RockNRecordDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public RockNRecordDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public RockNRecordData GetDatasetData(int dataset)
        {
            var json = _dynamicDataProvider.GetDatasetJson(dataset);
            var rockNRecord = new RockNRecordData { Dataset = json["Dataset"] as string };
            var phraseDatas = _dynamicDataProvider.ToArrayOfDictionaries(json["PhraseDatas"]);
            // A null result from ToArrayOfDictionaries adds no phrases, so a dataset without a
            // phrase array still yields an object.
            if(phraseDatas != null)
                foreach (var phraseData in phraseDatas)
                    rockNRecord.PhraseDatas.Add(ConvertDictionaryToPhraseData(phraseData));

            return rockNRecord;
        }

        private static RockNRecordData.PhraseData ConvertDictionaryToPhraseData(IDictionary<string, object> d)
        {
            // Each field uses an as-string cast, so a value stored as something other than a
            // string becomes null rather than throwing.
            return new RockNRecordData.PhraseData
            {
                PhraseNum = d["PhraseNum"] as string,
                Phrase = d["Phrase"] as string,
                PhraseAudio = d["PhraseAudio"] as string,
                LangAudio = d["LangAudio"] as string,
                PhraseStillShot = d["PhraseStillShot"] as string,
                PhraseAudioFromVideo = d["PhraseAudioFromVideo"] as string,
                PhraseVideo = d["PhraseVideo"] as string,
                PhraseVideoSlow = d["PhraseVideoSlow"] as string
            };
        }
    }
}
