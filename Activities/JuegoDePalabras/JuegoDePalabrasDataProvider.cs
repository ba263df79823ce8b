/*
 * Converts one dataset's JSON, fetched through IDynamicDataProvider, into a
 * JuegoDePalabrasDatasetData holding its dataset number and word entries in source order. The
 * second constructor first loads a JSON string into the provider so GetDatasetData can read from
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.JuegoDePalabras
{
    public class JuegoDePalabrasDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public JuegoDePalabrasDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public JuegoDePalabrasDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public JuegoDePalabrasDatasetData GetDatasetData(int dataset)
        {
            // Each word entry needs string values under Word, Graphic and Audio; a missing key
            // makes the dictionary indexer throw KeyNotFoundException, and DatasetNum is converted
            // with Convert.ToInt32.
            Dictionary<string, object> jsonData = _dynamicDataProvider.GetDatasetJson(dataset);

            var returnData = new JuegoDePalabrasDatasetData
            {
                DatasetNum = System.Convert.ToInt32(jsonData["DatasetNum"]),
                Words = new List<JuegoDePalabrasWordData>(),
            };

            var words = _dynamicDataProvider.ToArrayOfDictionaries(jsonData["Words"]).ToList();
            JuegoDePalabrasWordData jsonWord;
            foreach (Dictionary<string, object> word in words)
            {

                jsonWord = new JuegoDePalabrasWordData
                {
                    Word = (string)word["Word"],
                    Graphic = (string)word["Graphic"],
                    Audio = (string)word["Audio"]
                };

                returnData.Words.Add(jsonWord);
            }

            return returnData;
        }
    }
}
