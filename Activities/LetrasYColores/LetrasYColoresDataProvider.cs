/*
 * Reads one dataset's letter entries from the dynamic data provider and turns them into typed
 * dataset and letter objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.LetrasYColores
{
    public class LetrasYColoresDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public LetrasYColoresDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Loads the given JSON into the provider before any dataset lookup, then uses it like the
        /// other constructor.
        /// </summary>
        public LetrasYColoresDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public LetrasYColoresDatasetData GetDatasetData(int dataset)
        {
            // The dataset JSON is indexed by key, so a missing "DatasetNum" or "Letters" key fails
            // here rather than giving defaults.
            var json = _dynamicDataProvider.GetDatasetJson(dataset);

            var data = new LetrasYColoresDatasetData
                           {
                               DatasetNum = Convert.ToInt32(json["DatasetNum"]),
                               Letters = new List<LetrasYColoresLetterData>()
                           };
            // Materialized to a list before the loop; letters keep the order they have in the
            // JSON.
            var letters = _dynamicDataProvider.ToArrayOfDictionaries(json["Letters"]).ToList();
            foreach (var letter in letters)
            {
                // Each field is a direct string cast, so a non-string value throws
                // InvalidCastException while a JSON null stays null.
                var letterData = new LetrasYColoresLetterData
                                     {
                                         Letter = ((string) letter["Letter"]),
                                         Graphic = ((string)letter["Graphic"]),
                                         Audio = ((string) letter["Audio"])
                                     };
                data.Letters.Add(letterData);
            }
            return data;
        }
    }
}
