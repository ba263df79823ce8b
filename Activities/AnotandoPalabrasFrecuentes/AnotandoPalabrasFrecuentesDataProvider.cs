/*
 * Builds an AnotandoPalabrasFrecuentesDatasetData from one dataset of the dynamic data provider.
 * It reads the dataset number and sticker background, one record per decodable book entry, and the
 * sight words with empty strings dropped. The activity reads SightWord and DecodableBookData at
 * the same position for each word. The json constructor loads data into the provider before any
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.AnotandoPalabrasFrecuentes
{
    public class AnotandoPalabrasFrecuentesDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        /// <summary>
        /// The normal way.
        /// </summary>
        /// <param name="dynamicDataProvider"></param>
        public AnotandoPalabrasFrecuentesDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// The testing way.
        /// </summary>
        /// <param name="json"></param>
        /// <param name="dynamicDataProvider"></param>
        public AnotandoPalabrasFrecuentesDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json); // adds "json" to the dynamicDataProvider using the function LoadJson()
        }

        public AnotandoPalabrasFrecuentesDatasetData GetDatasetData(int dataset)
        {
            var datasetDictionary = _dynamicDataProvider.GetDatasetJson(dataset);
            // Convert.ToString gives an empty string for a null StickerBackground, while a
            // non-numeric DatasetNum string throws.
            var res = new AnotandoPalabrasFrecuentesDatasetData
            {
                DatasetNum = Convert.ToInt32(datasetDictionary["DatasetNum"]),
                DecodableBookData = new List<AnotandoPalabrasFrecuentesDecodableBookData>(),
                StickerBackground = Convert.ToString(datasetDictionary["StickerBackground"]),
                SightWord = new List<string>()
            };

            // ToList needs a non-null result here, so every dataset must contain
            // DecodableBookData.
            var decodableBooks = _dynamicDataProvider.ToArrayOfDictionaries(datasetDictionary["DecodableBookData"]).ToList();
            foreach (var qItem in decodableBooks)
            {
                // The direct casts keep null values, but they throw InvalidCastException when a
                // field holds something other than a string.
                var moComes = new AnotandoPalabrasFrecuentesDecodableBookData()
                {
                    Picture = (string)qItem["Picture"],
                    ClozeSentence = (string)qItem["ClozeSentence"],
                    TargetWord = (string)qItem["TargetWord"],
                    Audio = (string)qItem["Audio"]
                };
                res.DecodableBookData.Add(moComes);
            }
            var sightWords = _dynamicDataProvider.ToStringList(datasetDictionary["SightWord"]);
            foreach (var sW in sightWords)
            {
                // Only exact empty strings are dropped, and null or whitespace entries are kept. A
                // dropped entry moves every later sight word one position earlier relative to
                // DecodableBookData.
                if (sW != "")
                {
                    res.SightWord.Add(sW);
                }
            }
            return res;
        }
    }
}
