/*
 * Turns one dataset held by a dynamic data provider into rows of strings for the WordATron
 * activity. The JSON constructor loads data into the provider first. GetWordATronDatasetData then
 * reads that dataset's "Entries" and flattens each entry into a fixed-order array of 22 strings,
 * with the dataset number first.
 */
using System.Linq;
using Imagine.Interface.Framework;

namespace Imagine.Activities.WordATron
{
    public class WordATronDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public WordATronDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the other constructor so the field is assigned before LoadJson is called on
        /// it.
        /// </summary>
        public WordATronDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public string[][] GetWordATronDatasetData(int dataset)
        {
            var ds = _dynamicDataProvider.GetDatasetJson(dataset);

            // Each entry comes back as a dictionary keyed by field name, which the column casts
            // below index into.
            var data = _dynamicDataProvider.ToEnumberableOfDictionaries(ds["Entries"]);

            // One row per entry, so an empty Entries list yields an empty outer array.
            string[][] response = new string[data.Count()][];

            for (int i = 0; i < data.Count(); i++)
            {
                var item = data.ToList()[i];

                // Rows carry no names, so position is the only key. For dataset 3, column 0 is
                // "3", column 1 is TargetType and column 21 is Distractor2AudioFilename.
                // Reordering these lines shifts every later column. A null value casts to null.
                string[] cols = new string[]
                                    {
                                        string.Format("{0}", dataset),
                                        (string) item["TargetType"],
                                        (string) item["TargetWord"],
                                        (string) item["TargetWordAudioFilename"],
                                        (string) item["TargetWordTranslatedAudioFilename"],
                                        (string) item["Definition"],
                                        (string) item["DefinitionAudioFilename"],
                                        (string) item["DefinitionTranslatedAudioFilename"],
                                        (string) item["DefinitionIllustrationFilename"],
                                        (string) item["CorrectSentence"],
                                        (string) item["CorrectSentenceAudioFilename"],
                                        (string) item["IncorrectSentence"],
                                        (string) item["IncorrectSentenceAudioFilename"],
                                        (string) item["MatchingGamePromptAudioFilename"],
                                        (string) item["Correct1"],
                                        (string) item["Correct1AudioFilename"],
                                        (string) item["Correct2"],
                                        (string) item["Correct2AudioFilename"],
                                        (string) item["Distractor1"],
                                        (string) item["Distractor1AudioFilename"],
                                        (string) item["Distractor2"],
                                        (string) item["Distractor2AudioFilename"],
                                    };

                response[i] = cols;
            }

            return response;
        }
    }
}
