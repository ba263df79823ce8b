/*
 * Reads one RockNTalk dataset out of dynamic JSON into a RockNTalkData. The top-level dictionary
 * supplies the Dataset, Recap, Video, StillShot and IntroReplay names, and each dictionary in its
 * PhraseDatas array becomes one PhraseData. Passing JSON to the second constructor loads it into
 * the provider first; RockNTalk itself uses the provider-only constructor.
 */
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.RockNTalk
{
    public class RockNTalkDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public RockNTalkDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public RockNTalkDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public RockNTalkData GetDatasetData(int dataset)
        {
            var json = _dynamicDataProvider.GetDatasetJson(dataset);
            // Each as-string cast yields null for a value that is not a string; a null IntroReplay
            // makes RockNTalk's Final state skip the replay video and both of its prompts.
            var rockNTalk = new RockNTalkData { Dataset = json["Dataset"] as string, Recap = json["Recap"] as string, Video = json["Video"] as string, StillShot = json["StillShot"] as string, IntroReplay = json["IntroReplay"] as string };
            var phraseDatas = _dynamicDataProvider.ToArrayOfDictionaries(json["PhraseDatas"]);
            // Without a PhraseDatas array no phrases are added, and RockNTalk cannot run on that,
            // because it reads phrase 0 directly.
            if (phraseDatas != null)
                foreach (var phraseData in phraseDatas)
                    rockNTalk.PhraseDatas.Add(ConvertDictionaryToPhraseData(phraseData));

            return rockNTalk;
        }

        private static RockNTalkData.PhraseData ConvertDictionaryToPhraseData(IDictionary<string, object> d)
        {
            return new RockNTalkData.PhraseData
                {
                    PhraseNum = d["PhraseNum"] as string,
                    Phrase = d["Phrase"] as string,
                    PhraseStillShot = d["PhraseStillShot"] as string,
                    PhraseAudio = d["PhraseAudio"] as string,
                    LangAudio = d["LangAudio"] as string,
                    PhraseVideo = d["PhraseVideo"] as string,
                    PhraseVideoSlow = d["PhraseVideoSlow"] as string
                };
        }
    }
}
