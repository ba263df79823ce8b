/*
 * Turns JSON held by an IDynamicDataProvider into plain word-book objects. The provider is the
 * only shared state. The one-argument constructor expects it to already hold loaded JSON before
 * GetDatasetData or GetCategories is called, while the other constructor loads the given JSON
 * first. GetDatasetData reads the "MyWordBookDatas" array of one dataset, and GetCategories reads
 * the top-level "Categories" array.
 */
using System;
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.MyWordBook
{
    public class MyWordBookDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dynamicDataProvider"></param>
        public MyWordBookDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Constructor. Pass JSON to parse
        /// </summary>
        /// <param name="json"></param>
        /// <param name="dynamicDataProvider"></param>
        public MyWordBookDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            // Runs after the chained constructor has assigned the field, so the provider used here
            // is the one passed in.
            _dynamicDataProvider.LoadJson(json);

        }
        /// <summary>
        /// Returns a MyWordBookDatasetData object from the JSON for the specified dataset
        /// </summary>
        public MyWordBookDatasetData GetDatasetData(int dataset)
        {
            var dictDataset = _dynamicDataProvider.GetDatasetJson(dataset);
            var myWordBook = new MyWordBookDatasetData()
            {
                Dataset = dataset,
                MyWordBookDatas = new List<MyWordBookData>()
            };

            var jsonObjects = _dynamicDataProvider.ToArrayOfDictionaries(dictDataset["MyWordBookDatas"]);
            AddMyWordBookDataToList(myWordBook.MyWordBookDatas, jsonObjects);

            return myWordBook;
        }

        /// <summary>
        /// Adds to the "myWordBookDataList" list an item for each entry in the given JSON
        /// </summary>
        /// <param name="myWordBookDataList"></param>
        /// <param name="jsonObjects"></param>
        private void AddMyWordBookDataToList(List<MyWordBookData> myWordBookDataList, Dictionary<string, object>[] jsonObjects)
        {
            foreach (var o in jsonObjects)
            {
                // Each item's Dataset comes from the entry's own "Dataset" value, not from the
                // method's argument. A missing key throws KeyNotFoundException. A null value
                // becomes 0 or false through Convert. A non-string value under a text key becomes
                // null through "as".
                myWordBookDataList.Add(new MyWordBookData()
                {
                    Dataset = Convert.ToInt32(o["Dataset"]),
                    TabRow = Convert.ToInt32(o["TabRow"]),
                    Category = o["Category"] as string,
                    HighlightCategory = o["HighlightCategory"] as string,
                    DisplayText = o["DisplayText"] as string,
                    IconName = o["IconName"] as string,
                    IsAnimation = Convert.ToBoolean(o["IsAnimation"]),
                    SentenceAudio1 = o["SentenceAudio1"] as string,
                    SentenceAudio2 = o["SentenceAudio2"] as string
                });
            }
        }

        public List<MyWordBookCategory> GetCategories()
        {
            // Categories are read from the parsed root rather than from a dataset, so no dataset
            // number is needed. The root must be a Dictionary<string, object>, or the cast throws.
            var jsonObjects = _dynamicDataProvider.ToArrayOfDictionaries(((Dictionary<string, object>)_dynamicDataProvider.ParsedObjects)["Categories"]);

            var categories = new List<MyWordBookCategory>();
            foreach (var jsonObject in jsonObjects)
            {
                // Row and Order go through Convert.ToInt32, so a null value becomes 0. A missing
                // key throws, as it does for the dataset items.
                categories.Add(new MyWordBookCategory() { Name = jsonObject["Name"] as string, Row = Convert.ToInt32(jsonObject["Row"]), Order = Convert.ToInt32(jsonObject["Order"]) });
            }

            return categories;
        }
    }
}
