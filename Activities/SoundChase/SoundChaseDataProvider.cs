/*
 * Reads the word entries of a numbered data set from a dynamic data provider and turns them into
 * SoundChaseData records. It then splits them into one modeling word and the practice words, and
 * wraps each as SoundChaseQuestionData bound to an activity. The JSON overload loads the JSON into
 * the provider before any lookup can run.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.SoundChase
{
    public class SoundChaseDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public SoundChaseDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public SoundChaseDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public IEnumerable<SoundChaseData> GetWordsForDataSet(int dataSetNum)
        {
            // The data set is keyed by its number in invariant-culture text, so 3 becomes "3". Its
            // "Words" entry holds the list of word dictionaries.
            Dictionary<string, object> data = _dynamicDataProvider.Get<Dictionary<string, object>>(dataSetNum.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return _dynamicDataProvider.ToArrayOfDictionaries(data["Words"]).Select
            (
                x => new SoundChaseData
                {
                    IsModel         = System.Convert.ToBoolean(x["IsModel"]),
                    Word            = (string)x["Word"],
                    Sounds          = _dynamicDataProvider.ToStringArray(x["Sounds"]),
                    SoundAudioNames = _dynamicDataProvider.ToStringArray(x["SoundAudioNames"])
                }
            ).ToArray();
        }

        public List<SoundChaseQuestionData> GetQuestionData(Activity activity, int dataset)
        {
            // Model words are filtered out before Select, so the indexes count only practice
            // words, starting at 0.
            return GetWordsForDataSet(dataset).Where(x => !x.IsModel).Select((x, index) => new SoundChaseQuestionData(index, x.Word, x.Sounds.Length, x.Sounds.ToList(), x.SoundAudioNames.ToList(), activity)).ToList();
        }

        public SoundChaseQuestionData GetModelingData(Activity activity, int dataset)
        {
            // Single throws unless exactly one word in the set is flagged IsModel, so each data
            // set needs one model word.
            return GetWordsForDataSet(dataset).Where(x => x.IsModel).Select((x, index) => new SoundChaseQuestionData(index, x.Word, x.Sounds.Length, x.Sounds.ToList(), x.SoundAudioNames.ToList(), activity)).Single();
        }
    }
}
