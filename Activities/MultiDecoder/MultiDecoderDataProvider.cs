/*
 * Reads MultiDecoder word data from an IDynamicDataProvider and exposes fixed robot names and a
 * skill name. GetWordsForDataSet converts each entry of a data set's "Words" array into a
 * MegaMazelsData.
 */
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Imagine.Activities.MultiDecoder
{
    public class MultiDecoderDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        /// <summary>
        /// Eight names, used by MultiDecoder as its mazel names.
        /// </summary>
        public readonly string[] RobotNames = { "BOT_red1", "BOT_mint2", "BOT_smokey3", "BOT_orange4", "BOT_yellow5", "BOT_silver6", "BOT_army7", "BOT_maroon8"};
        public readonly string SkillName = "dividing_multisyllabic_words";

        public MultiDecoderDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Gets the words for data set
        /// </summary>
        /// <param name="dataSetNum"></param>
        /// <returns>Array of Words</returns>
        public MegaMazelsData[] GetWordsForDataSet(int dataSetNum)
        {
            // The data set is looked up by its number as an invariant-culture string, so 3 becomes
            // "3".
            Dictionary<string, object> jsonDict = _dynamicDataProvider.Get<Dictionary<string, object>>(dataSetNum.ToString(CultureInfo.InvariantCulture));
            var arrWords = _dynamicDataProvider.ToArrayOfDictionaries(jsonDict["Words"]);
            var dataList = new List<MegaMazelsData>();
            foreach (Dictionary<string, object> jsonQ in arrWords)
            {
                MegaMazelsData d = new MegaMazelsData();
                // Direct casts throw InvalidCastException when a value is present but not a
                // string. A missing key throws KeyNotFoundException.
                d.TargetWord = (string)jsonQ["TargetWord"];
                d.Syllables = (string)jsonQ["Syllables"];
                d.Distractor1 = (string)jsonQ["Distractor1"];
                d.Distractor2 = (string)jsonQ["Distractor2"];
                d.Distractor3 = (string)jsonQ["Distractor3"];
                dataList.Add(d);
            }
            return dataList.ToArray();
        }
    }
}
