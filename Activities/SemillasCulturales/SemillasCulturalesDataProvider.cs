/*
 * Turns one dataset of dynamically loaded data into an ordered list of page records for the
 * activity, and supplies fixed text layout values for each page. GetDatasetData picks a dataset by
 * one-based number, treats each entry of its QuestionInfos as a page, and copies item Text values
 * into page fields according to each item's Description. The static tables and their getters give
 * text position, width and height, indexed by one-based dataset and zero-based page, for six
 * datasets of three pages each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.SemillasCulturales
{
    public class SemillasCulturalesDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public SemillasCulturalesDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// The JSON is loaded into the injected provider, so GetDatasetData on this instance reads
        /// that content; the one-argument constructor loads nothing itself.
        /// </summary>
        public SemillasCulturalesDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public SemillasCulturalesDatasetData GetDatasetData(int dataset)
        {
            // The dataset argument is one-based, so dataset 1 reads index 0, and 0 or a number
            // past the array's length throws.
            var rawDatasetData = (Dictionary<string, object>[])_dynamicDataProvider.GetDatasetObjects();
            var data = rawDatasetData[dataset - 1];

            var datasetData = new SemillasCulturalesDatasetData
            {
                DatasetNum = Convert.ToInt32(data["Dataset"]),
                PageData = new List<SemillasCulturalesPageData>()
            };

            // Each QuestionInfos entry becomes exactly one page, added in the same order.
            var questions = ((Dictionary<string, object>[])_dynamicDataProvider.ToArrayOfDictionaries(data["QuestionInfos"])).ToList();

            foreach (var question in questions)
            {
                var items = _dynamicDataProvider.ToArrayOfDictionaries(question["QuestionItems"]);

                // Page fields with no matching item keep their default values.
                var pageData = new SemillasCulturalesPageData();

                foreach (var item in items)
                {
                    // Items whose Description matches no case are skipped, and a later item with
                    // the same Description overwrites the earlier value.
                    switch (item["Description"].ToString())
                    {
                        case "PageNum":
                            pageData.PageNum = item["Text"].ToString();
                            break;

                        case "ImageNum":
                            pageData.ImageNum = item["Text"].ToString();
                            break;

                        case "ImageAudio":
                            pageData.ImageAudio = item["Text"].ToString();
                            break;

                        case "ImageName":
                            pageData.ImageName = item["Text"].ToString();
                            break;

                        case "ImageLocation":
                            pageData.ImageLocation = item["Text"].ToString();
                            break;

                        case "ImageText":
                            pageData.ImageText = item["Text"].ToString();
                            break;

                        case "ImageTextEnglish":
                            pageData.ImageTextEnglish = item["Text"].ToString();
                            break;
                    }

                }

                datasetData.PageData.Add(pageData);
            }

            return datasetData;
        }

        /// <summary>
        /// Rows are datasets and columns are pages, so GetTextPosition(2, 1) reads
        /// textPosition[1][1], which is (145, 440).
        /// </summary>
        public readonly static Point[][] textPosition = new[] 
        {
            new [] { new Point(50, 40), new Point(260, 15), new Point(70, 40) },
            new [] { new Point(50, 40), new Point(145, 440), new Point(180, 25) },
            new [] { new Point(40, 20), new Point(50, 30), new Point(110, 60) },
            new [] { new Point(47, 35), new Point(415, 20), new Point(20, 30) },
            new [] { new Point(50, 35), new Point(405, 35), new Point(43, 35) },
            new [] { new Point(50, 40), new Point(390, 25), new Point(40, 37) }
        };

        /// <summary>
        /// Same shape as textPosition; for example, GetTextWidth(3, 2) reads textWidth[2][2], which
        /// is 575.
        /// </summary>
        public readonly static int[][] textWidth = new[]
        {
            new [] { 325, 500, 325 },
            new [] { 325, 550, 550 },
            new [] { 340, 450, 575 },
            new [] { 340, 350, 395 },
            new [] { 320, 320, 325 },
            new [] { 320, 335, 330 }
        };

        /// <summary>
        /// Same shape again; for example, GetTextHeight(1, 1) reads textHeight[0][1], which is 150.
        /// </summary>
        public readonly static int[][] textHeight = new[]
        {
            new [] { 200, 150, 200 },
            new [] { 200, 150, 150 },
            new [] { 200, 200, 150 },
            new [] { 200, 200, 200 },
            new [] { 200, 200, 200 },
            new [] { 200, 200, 200 }
        };

        /// <summary>
        /// The page index is used as is, so page 3 or dataset 7 falls outside the tables and throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static Point GetTextPosition(int dataset, int page)
        {
            return textPosition[dataset - 1][page];
        }

        public static int GetTextWidth(int dataset, int page)
        {
            return textWidth[dataset - 1][page];
        }

        public static int GetTextHeight(int dataset, int page)
        {
            return textHeight[dataset - 1][page];
        }
    }

}
