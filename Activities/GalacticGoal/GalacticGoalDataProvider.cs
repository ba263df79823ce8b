/*
 * Turns one numbered dataset from a dynamic JSON source into a GalacticGoalDatasetData holding its
 * sentence entries and spelling-game blank strings. Both constructors keep the injected
 * IDynamicDataProvider, and the one taking a JSON string loads it into that provider first, so
 * GetDatasetData reads whatever state the provider holds.
 */
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.GalacticGoal
{
    public class GalacticGoalDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public GalacticGoalDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public GalacticGoalDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            // The JSON goes into the injected provider object rather than this class, so results
            // depend on that provider's state.
            _dynamicDataProvider.LoadJson(json);
        }

        public GalacticGoalDatasetData GetDatasetData(int dataset)
        {
            var jsonDS = _dynamicDataProvider.GetDatasetJson(dataset);

            // A missing "Sentences" entry yields a null list, not an empty one. Each field is read
            // with 'as string', so a value that isn't a string becomes null instead of throwing.
            var sentences = jsonDS["Sentences"] != null
                ? _dynamicDataProvider.ToArrayOfDictionaries(jsonDS["Sentences"])
                    .Select(sentence => new GalacticGoalSentenceData
                    {
                        TargetWord          = sentence["TargetWord"] as string,
                        TargetWordAudio     = sentence["TargetWordAudio"] as string,
                        Correct             = sentence["Correct"] as string,
                        CorrectAudio        = sentence["CorrectAudio"] as string,
                        Distractor1         = sentence["Distractor1"] as string,
                        Distractor1Audio    = sentence["Distractor1Audio"] as string,
                        Distractor2         = sentence["Distractor2"] as string,
                        Distractor2Audio    = sentence["Distractor2Audio"] as string,
                        FullSentence        = sentence["FullSentence"] as string,
                        FullSentenceAudio   = sentence["FullSentenceAudio"] as string,
                        ClozeSentence       = sentence["ClozeSentence"] as string,
                        ClozeSentenceAudio  = sentence["ClozeSentenceAudio"] as string,
                        ReminderVideo       = sentence["ReminderVideo"] as string,
                        ReminderVideoStill  = sentence["ReminderVideoStill"] as string,
                    }).ToList() : null;
                    
             // Same pattern as the sentences: the list is null when the key is absent, so callers
             // must null-check both lists.
             var spellingGameBlanks = jsonDS["SpellingGameBlanks"] != null ?
	             _dynamicDataProvider.ToStringArray(jsonDS["SpellingGameBlanks"]).ToList() : null;

            return new GalacticGoalDatasetData        
            {                                              
                Dataset = dataset,
                Sentences = sentences,
	            SpellingGameBlanks = spellingGameBlanks
            };
        }
    }
}
