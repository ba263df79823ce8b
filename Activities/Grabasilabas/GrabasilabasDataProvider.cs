/*
 * Reads one Grabasilabas dataset through the dynamic data provider into a GrabasilabasDatasetData.
 * The result holds the dataset number, the target letter, the words (each with its form without
 * the target and its correct second letter) and the words to record. JSON can be passed at
 * construction and is loaded into the provider before any read; otherwise the provider must
 * already hold data when GetDatasetData is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Framework;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Activities.Grabasilabas
{
    public class GrabasilabasDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public GrabasilabasDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the one-argument constructor first so the field is set, and only then loads
        /// the JSON into that provider.
        /// </summary>
        public GrabasilabasDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// dataset is 1-based; 1 reads the first entry of the dataset array.
        /// </summary>
        public GrabasilabasDatasetData GetDatasetData(int dataset)
        {
            // Assumes GetDatasetObjects returns an array of dictionaries; any other type throws
            // InvalidCastException here.
            var result =
                _dynamicDataProvider.GetDatasetObjects()[dataset - 1];
            // DatasetNum goes through Convert.ToInt32, so a null value gives 0 instead of
            // throwing.
            var data = new QuaviTix.DynamicDataPOCOs.GrabasilabasDatasetData
            {
                DatasetNum = Convert.ToInt32(result["DatasetNum"]),
                TargetLetter = Convert.ToString(result["TargetLetter"]),

                Words = new List<GrabasilabasWordData>(),
                WordsToRecord = new List<GrabasilabasWordsToRecordData>()
            };

            // ToList throws ArgumentNullException if the conversion yields null, so both Words and
            // WordsToRecord must be present in every dataset.
            List<Dictionary<string, object>> wordsResult = _dynamicDataProvider.ToArrayOfDictionaries(result["Words"]).ToList<Dictionary<string, object>>();
            foreach (Dictionary<string, object> w in wordsResult)
            {
                // A missing key throws KeyNotFoundException, and a non-string value throws
                // InvalidCastException on the cast.
                GrabasilabasWordData currWord = new GrabasilabasWordData
                {
                    Word = (string)w["Word"],
                    WordWithoutTarget = RemoveSpaces((string)w["WordWithoutTarget"]),
                    CorrectSecondLetter = (string)w["CorrectSecondLetter"]
                };

                // Words keep the order they have in the dataset.
                data.Words.Add(currWord);
            }

            // A record entry needs only Word; any other keys are ignored.
            List<Dictionary<string, object>> recordsResult = _dynamicDataProvider.ToArrayOfDictionaries(result["WordsToRecord"]).ToList<Dictionary<string, object>>();
            foreach (Dictionary<string, object> w in recordsResult)
            {
                GrabasilabasWordsToRecordData currWord = new GrabasilabasWordsToRecordData()
                {
                    Word = (string)w["Word"],
                };

                data.WordsToRecord.Add(currWord);
            }

            return data;
        }

        /// <summary>
        /// Removes plain spaces only; tabs and other whitespace are kept.
        /// </summary>
        private string RemoveSpaces(string word)
        {
            // For example, "ca sa" becomes "casa". This is applied only to WordWithoutTarget, so
            // Word keeps its spaces, and a null value throws NullReferenceException.
            word = word.Replace(" ", string.Empty);
            return word;
        }
    }
}
