/*
 * Builds the word datasets for the syllable-combination introduction activity as typed objects.
 * Every read goes through the injected dynamic data provider, so it must already hold JSON, either
 * from the constructor that takes a string or loaded elsewhere beforehand. GetDatasetData turns
 * one dataset's JSON into a word list. GetSonidosDatasetData returns a fixed two-word set in the
 * same shape without reading the provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using  Imagine.Interface.Framework;

namespace Imagine.Activities.CombinacionDeSilabasIntroduccion
{
    public class CombinacionDeSilabasIntroduccionDataProvider
    {
        /// <summary>
        /// Shared by every method. The JSON-taking constructor loads data into it, and
        /// GetDatasetData reads from it afterwards.
        /// </summary>
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public CombinacionDeSilabasIntroduccionDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the other constructor first, so the field is assigned before LoadJson is
        /// called on it.
        /// </summary>
        public CombinacionDeSilabasIntroduccionDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public CombinacionDeSilabasIntroduccionDatasetData GetDatasetData(int dataset)
        {
            var lData = _dynamicDataProvider.GetDatasetJson(dataset);
            CombinacionDeSilabasIntroduccionDatasetData wDatasetData = new CombinacionDeSilabasIntroduccionDatasetData()
            {
                DatasetNum = Convert.ToInt32(lData["DatasetNum"]),
                Words = new List<CombinacionDeSilabasIntroduccionWordData>()
            };

            // Each dictionary in the "Words" entry becomes one word object. They are added in the
            // order the provider yields them, so list positions match the source data.
            var words = _dynamicDataProvider.ToArrayOfDictionaries(lData["Words"]).ToList();
            foreach (var word in words)
            {
                // All four syllable and elongated-audio slots are copied by key whatever
                // NumSyllables says. For a two-syllable word, the third and fourth values are
                // taken from the data as they stand.
                CombinacionDeSilabasIntroduccionWordData wordData = new CombinacionDeSilabasIntroduccionWordData()
                {
                    Word = (string)word["Word"],
                    Graphic = (string)word["Graphic"],
                    NumSyllables = Convert.ToInt32(word["NumSyllables"]),
                    FirstSyllable = (string)word["FirstSyllable"],
                    SecondSyllable = (string)word["SecondSyllable"],
                    ThirdSyllable = (string)word["ThirdSyllable"],
                    FourthSyllable = (string)word["FourthSyllable"],
                    FirstSyllableAudioElong = (string)word["FirstSyllableAudioElong"],
                    SecondSyllableAudioElong = (string)word["SecondSyllableAudioElong"],
                    ThirdSyllableAudioElong = (string)word["ThirdSyllableAudioElong"],
                    FourthSyllableAudioElong = (string)word["FourthSyllableAudioElong"],
                };
                
                wDatasetData.Words.Add(wordData);
            }
            return wDatasetData;
        }


        /// <summary>
        /// The dataset argument is not read. The result is always DatasetNum 1 with "mesa" and
        /// "mono", each split into four single letters across the syllable slots, hence
        /// NumSyllables 4. No audio fields are set.
        /// </summary>
        public CombinacionDeSilabasIntroduccionDatasetData GetSonidosDatasetData(int dataset)
        {
            List<CombinacionDeSilabasIntroduccionWordData> lWordList = new List<CombinacionDeSilabasIntroduccionWordData>();

            CombinacionDeSilabasIntroduccionWordData mesaWord = new CombinacionDeSilabasIntroduccionWordData()
            {
                Word = "mesa",
                NumSyllables = 4,
                FirstSyllable = "m",
                SecondSyllable = "e",
                ThirdSyllable = "s",
                FourthSyllable = "a",
                Graphic = "CDS_graphic_table",
            };

            CombinacionDeSilabasIntroduccionWordData monoWord = new CombinacionDeSilabasIntroduccionWordData()
            {
                Word = "mono",
                NumSyllables = 4,
                FirstSyllable = "m",
                SecondSyllable = "o",
                ThirdSyllable = "n",
                FourthSyllable = "o",
                Graphic = "CDS_graphic_monkey",
            };

            lWordList.Add(mesaWord);
            lWordList.Add(monoWord);

            CombinacionDeSilabasIntroduccionDatasetData CombinacionDeSilabasIntroduccionDatasetData = new CombinacionDeSilabasIntroduccionDatasetData()
            {
                DatasetNum = 1,
                Words = lWordList
            };

            return CombinacionDeSilabasIntroduccionDatasetData;
        }
    }
}
