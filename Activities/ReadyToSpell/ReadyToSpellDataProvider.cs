/*
 * Builds the word list for one spelling data set. Set 0 returns a fixed one-word list built in
 * code. Any other number is looked up in the dynamic data provider, and each dictionary in that
 * set's "Words" entry becomes one ReadyToSpellData. The JSON constructor loads its data into the
 * provider, which non-zero lookups then read.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.ReadyToSpell
{
    public class ReadyToSpellDataProvider
    {
        /// <summary>
        /// Data set number that skips the provider and returns the built-in list.
        /// </summary>
        public const int TUTORIAL = 0;

        private readonly IDynamicDataProvider _dynamicDataProvider;

        public ReadyToSpellDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public ReadyToSpellDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public List<ReadyToSpellData> GetWordsForDataSet(int dataSetNum)
        {
            // The tutorial set never touches the provider, so it works even when no JSON was
            // loaded.
            if (dataSetNum == TUTORIAL)
            {
                return
                    new List<ReadyToSpellData>
                    {
                        new ReadyToSpellData
                        {
                            TargetWord = "dad",
                            SkillName = "dad_spell",
                            TargetAudio = "RTS_49_alex",
                            Letters = "savgderd",
                            FirstWordInstruction = "RTS_13_alex",
                            StretchAudio = "na",
                            PreviousTargetWord = "na",
                            WordFamily = "na",
                            ReminderAudio = "na",
                            FeedbackAudio = "na",
                            WordFamilyPrefixOrSuffix = "na"
                        }
                    };
            }

            // The number is the lookup key, so 3 becomes "3" whatever the current culture; a set
            // without "Words" throws KeyNotFoundException on the next line.
            var data = _dynamicDataProvider.Get<Dictionary<string, object>>(dataSetNum.ToString(CultureInfo.InvariantCulture));

            // The cast throws InvalidCastException unless the provider returns an array of
            // Dictionary<string, object>.
            var words = (Dictionary<string, object>[])_dynamicDataProvider.ToArrayOfDictionaries(data["Words"]);

            // Words keep the source order, and every dictionary needs all eleven keys holding
            // strings or null; otherwise the indexer or a cast throws.
            return words
                .Select(x => new ReadyToSpellData
                {
                    TargetWord = (string)x["TargetWord"],
                    SkillName = (string)x["SkillName"],
                    TargetAudio = (string)x["TargetAudio"],
                    Letters = (string)x["Letters"],
                    FirstWordInstruction = (string)x["FirstWordInstruction"],
                    StretchAudio = (string)x["StretchAudio"],
                    PreviousTargetWord = (string)x["PreviousTargetWord"],
                    WordFamily = (string)x["WordFamily"],
                    ReminderAudio = (string)x["ReminderAudio"],
                    FeedbackAudio = (string)x["FeedbackAudio"],
                    WordFamilyPrefixOrSuffix = (string)x["WordFamilyPrefixOrSuffix"],
                })
                .ToList();
        }
    }
}
