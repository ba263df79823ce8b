/*
 * Reads word sets and screen layouts for an activity from dynamic data. The provider wraps an
 * IDynamicDataProvider that must already hold JSON, loaded either by the caller or through the
 * JSON constructor. GetWordsForDataSet looks up the entry keyed by the data set number and turns
 * its Words list into ShowWhatYouKnowData records. GetLocations does not use the loaded data at
 * all; it returns a fixed table of names to Points, chosen by the data set number modulo seven.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.ShowWhatYouKnow
{
    public class ShowWhatYouKnowDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public ShowWhatYouKnowDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the other constructor first, so _dynamicDataProvider is assigned before
        /// LoadJson is called on it.
        /// </summary>
        public ShowWhatYouKnowDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public ShowWhatYouKnowData[] GetWordsForDataSet(int dataSetNum)
        {
            // The data set number becomes the lookup key in invariant culture, so 12 always
            // becomes the key "12" whatever the current culture's formatting is.
            var dynamicData = _dynamicDataProvider.Get<Dictionary<string, object>>(dataSetNum.ToString(CultureInfo.InvariantCulture));

            // Each element of the Words entry must carry TargetWord, Skill, Distractor1 and
            // Distractor2. A missing key throws KeyNotFoundException from the dictionary indexer,
            // and a non-string value fails the cast. A missing Words entry throws the same way.
            // The returned array keeps the order of the converted array.
            return ((Dictionary<string, object>[])_dynamicDataProvider.ToArrayOfDictionaries(dynamicData["Words"])).Select(x => new ShowWhatYouKnowData { TargetWord = (string)x["TargetWord"], Skill = (string)x["Skill"], Distractor1 = (string)x["Distractor1"], Distractor2 = (string)x["Distractor2"] }).ToArray();
        }

        /// <summary>
        /// Returns a new dictionary on every call, keyed by sprite names, so a caller may change it
        /// without affecting later calls. Example: dataSet 9 gives 9 % 7 = 2 and the third table,
        /// and dataSet 7 wraps around to table 0.
        /// </summary>
        public Dictionary<string, Point> GetLocations(int dataSet)
        {
            // The C# remainder keeps the sign of the dividend, so a negative dataSet such as -1
            // gives -1, matches no case and reaches the null return.
            switch (dataSet % 7)
            {
                case 0: return new Dictionary<string, Point>
                {
                    {"largeframe_hi", new Point(162, 63)},
                    {"smart1", new Point(29, 428)},
                    {"smart2", new Point(295, 429)},
                    {"smart3", new Point(565, 428)},
                    {"smframe1", new Point(13, 409)},
                    {"smframe2", new Point(272, 409)},
                    {"smframe3", new Point(547-2, 409)},
                    {"videospot",new Point(176, 69)}
                };
                case 1: return new Dictionary<string, Point>
                {
                    {"largeframe_hi", new Point(103, 3.5)},
                    {"smart1", new Point(27, 428) },
                    {"smart2", new Point(298, 430)},
                    {"smart3", new Point(561+1, 426)},
                    {"smframe1", new Point(0, 397)},
                    {"smframe2", new Point(264, 398)},
                    {"smframe3", new Point(529, 399-1)},
                    {"videospot",new Point(178, 70)}
                };
                case 2: return new Dictionary<string, Point>
                {
                    {"largeframe_hi", new Point(163, 61)},
                    {"smart1", new Point(27, 423)},
                    {"smart2", new Point(298, 416)},
                    {"smart3", new Point(558, 420)},
                    {"smframe1", new Point(0, 389)},
                    {"smframe2", new Point(263, 382)},
                    {"smframe3", new Point(533, 389)},
                    {"videospot", new Point(155, 56)}
                };
                case 3: return new Dictionary<string, Point>
                {
                    {"largeframe_hi", new Point(165, 63)},
                    {"smart1", new Point(25, 421)},
                    {"smart2", new Point(293, 420)},
                    {"smart3", new Point(559, 420)},
                    {"smframe1", new Point(9, 406)},
                    {"smframe2", new Point(278, 406)},
                    {"smframe3", new Point(546, 406)},
                    {"videospot",new Point(168, 62)}
                };
                case 4: return new Dictionary<string, Point>
                {
                    {"largeframe_hi", new Point(167, 64)},
                    {"smart1", new Point(40, 440)},
                    {"smart2", new Point(305, 440)},
                    {"smart3", new Point(575, 440)},
                    {"smframe1", new Point(25, 425)},
                    {"smframe2", new Point(290, 424)},
                    {"smframe3", new Point(561, 424)},
                    {"videospot", new Point(182, 79)}
                };
                case 5: return new Dictionary<string, Point>
                {
                    {"largeframe_hi", new Point(159, 58)},
                    {"smart1", new Point(38, 421)},
                    {"smart2", new Point(295, 424)},
                    {"smart3", new Point(558, 425)},
                    {"smframe1", new Point(19, 417)},
                    {"smframe2", new Point(272, 417)},
                    {"smframe3", new Point(545, 417)},
                    {"videospot",new Point(174, 68)}
                };
                case 6: return new Dictionary<string, Point>
                {
                    {"largeframe_hi", new Point(163, 63)},
                    {"smart1", new Point(35, 429)},
                    {"smart2", new Point(296, 425)},
                    {"smart3", new Point(564, 423)},
                    {"smframe1", new Point(23, 415)},
                    {"smframe2", new Point(284, 415)},
                    {"smframe3", new Point(550, 415)},
                    {"videospot",new Point(175, 69)}
                };
            }
            // Reached only for negative data set numbers, since any non-negative value modulo 7
            // falls between 0 and 6.
            return null;
        }

    }
}
