/*
 * Turns one dataset of JSON-backed question data into a list of RLSQuestion objects. A constructor
 * either wraps an existing IDynamicDataProvider or first loads a JSON string into it.
 * GetDatasetData then reads that dataset's "Questions" entries and unpacks each one's Target and
 * two distractors into RLSQuestionOption objects holding Audio, Video and Letters strings.
 */
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.RecognizeLetterSounds
{
    public class RecognizeLetterSoundsDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public RecognizeLetterSoundsDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the other constructor so the field is set before LoadJson is called on it.
        /// </summary>
        public RecognizeLetterSoundsDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public List<RLSQuestion> GetDatasetData(int dataset)
        {
            var datasetJsonData = _dynamicDataProvider.GetDatasetJson(dataset);
            var letterOnly = new List<RLSQuestion>();

            // Builds one RLSQuestion per entry, in the order the provider yields them, so an empty
            // Questions collection gives an empty list.
            foreach (var question in _dynamicDataProvider.ToEnumberableOfDictionaries(datasetJsonData["Questions"]))
            {
                var target = _dynamicDataProvider.ToDictionary(question["Target"]);
                var distractor1 = _dynamicDataProvider.ToDictionary(question["Distractor1"]);
                var distractor2 = _dynamicDataProvider.ToDictionary(question["Distractor2"]);

                // Each (string) cast fails at run time if the stored value is neither a string nor
                // null.
                letterOnly.Add(new RLSQuestion
                {
                    Letters = (string) question["Letters"],
                    Target = new RLSQuestionOption
                    {
                        Audio = (string) target["Audio"],
                        Video = (string) target["Video"],
                        Letters = (string) target["Letters"]
                    },
                    Distractor1 = new RLSQuestionOption
                    {
                        Audio = (string) distractor1["Audio"],
                        Video = (string) distractor1["Video"],
                        Letters = (string) distractor1["Letters"]
                    },
                    Distractor2 = new RLSQuestionOption
                    {
                        Audio = (string) distractor2["Audio"],
                        Video = (string) distractor2["Video"],
                        Letters = (string) distractor2["Letters"]
                    },
                    Skill = (string) question["Skill"]
                });
            }
            return letterOnly;
        }
    }
}
