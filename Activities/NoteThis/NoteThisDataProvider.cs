/*
 * Serves one dataset's sight-word questions and fixed sticker positions to the NoteThis activity.
 * InitializeForDataset picks a dataset from the dynamic data provider and caches it. It must run
 * before GetSightWord, GetSentence or GetNumWords, because all three read that cached dataset.
 * Word numbers are 1-based and map onto the dataset's question list, while the sticker lookups use
 * separate per-biome tables indexed by the Biome value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;
using QuestionItemType = QuaviTix.DynamicDataPOCOs.QuestionItemType;

namespace Imagine.Activities.NoteThis
{
    public class NoteThisDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;
        /// <summary>
        /// Set only by InitializeForDataset and null until then.
        /// </summary>
        private GenericDatasetDynamicData _dataSetData;


        /// <summary>
        /// ds is 1-based, so ds 1 selects the first entry of the "DatasetInfos" list. Calling again
        /// replaces the cached dataset, and a ds outside 1 to the list's count throws from the list
        /// indexer.
        /// </summary>
        public void InitializeForDataset(int ds)
        {
            var datasets = _dynamicDataProvider.Get<List<GenericDatasetDynamicData>>("DatasetInfos");

            _dataSetData = datasets[ds - 1];
        }

        public NoteThisDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public string GetSightWord(int wordNum)
        {
            // The valid range is 1 through the question count, so with 5 questions both 0 and 6
            // throw here.
            if (wordNum < 1 || wordNum > GetNumWords())
            {
                throw new ArgumentException("Bad Word");
            }

            // Single needs exactly one PromptWord item in the question and throws if there are
            // none or several.
            return GetQuestionNumber(wordNum).QuestionItems.Single(qi => qi.QuestionItemType == QuestionItemType.PromptWord).Text;

        }

        /// <summary>
        /// Turns the 1-based number into a list index without checking it, so callers validate
        /// first.
        /// </summary>
        private GenericQuestionDynamicData GetQuestionNumber(int questionNum)
        {
            return _dataSetData.QuestionInfos[questionNum - 1];
        }

        public string GetSentence(int wordNum, bool space)
        {
            if (wordNum < 1 || wordNum > GetNumWords())
            {
                throw new ArgumentException("Bad Word");
            }

            var word = GetSightWord(wordNum);

            // With space set, the word becomes a run of underscores of the same length instead of
            // the word itself.
            var bword = space ? GetWordBlank(word) : word;


            var sentenceText = GetQuestionNumber(wordNum).QuestionItems.Single(qi => qi.QuestionItemType == QuestionItemType.Text).Text;
            var sentence = sentenceText.Replace("_", bword);

            return sentence;
        }


        /// <summary>
        /// Builds one underscore per character: "cat" gives "___" and an empty string gives an
        /// empty string.
        /// </summary>
        public string GetWordBlank(string target)
        {
            var l = target.Length;

            var blank = "";
            for (var j = 0; j < l; j++)
            {
                blank += '_';
            }


            return blank;
        }

        public int GetNumWords()
        {
            return _dataSetData.QuestionInfos.Count;
        }

        /// <summary>
        /// Holds one inner array per biome, in the order of the Biome values, because rows are
        /// chosen by casting the enum to int. Each row has six points, so sticker numbers run from
        /// 1 to 6.
        /// </summary>
        protected readonly Point[][] StickerLocations =
        {
            //rainforest
            new [] 
            {
                new Point(284, 265),
                new Point(371, 230),
                new Point(478, 412),
                new Point(500, 288),
                new Point(543, 176),
                new Point(657, 139)
            },
            //swamp
            new [] 
            {
                new Point(325, 282),
                new Point(345, 376),
                new Point(440, 193),
                new Point(481, 387),
                new Point(647, 152),
                new Point(610, 265)
            },
            //volcano
            new [] 
            {
               new Point(308, 270),
               new Point(359, 400),
               new Point(443, 204),
               new Point(709, 211),
               new Point(660, 344),
               new Point(631, 143)
            },
            //meadow
            new []
            {
                new Point(311, 272),
                new Point(440, 198),
                new Point(625, 144),
                new Point(339, 417),
                new Point(435, 365),
                new Point(680, 266)
            },
            //beach
            new [] 
            {
                new Point(359, 400),
                new Point(450, 317),
                new Point(291, 279),
                new Point(480, 202),
                new Point(587, 202),
                new Point(694, 154)
            },
            //sea
            new [] 
            {
                new Point(333, 265),
                new Point(416, 431),
                new Point(455, 216),
                new Point(490, 375),
                new Point(597, 185),
                new Point(677, 183)
            },
            //mountains
            new [] 
            {
                new Point(305, 222),
                new Point(540, 186),
                new Point(590, 150),
                new Point(370, 424),
                new Point(513, 298),
                new Point(677, 290)
            },
            //ice
            new [] 
            {
                new Point(346, 282),
                new Point(284, 268),
                new Point(443, 207),
                new Point(551, 178),
                new Point(653, 142),
                new Point(589, 271)
            },
        };

        /// <summary>
        /// Holds one point per biome, in the same order as StickerLocations.
        /// </summary>
        private readonly Point[] StickerSheetLocations =
        {
            //rainforest
            new Point(249, 108),
            //swamp
            new Point(249, 108),
            //volcano
            new Point(249, 108),
            //meadow
            new Point(249, 108),
            //beach
            new Point(249, 108),
            //sea
            new Point(287, 108),
            //mountains
            new Point(249, 108),
            //ice
            new Point(249, 108),
        };

        public Point GetLocationForSticker(Biome biome, int stickerNum)
        {
            // stickerNum is 1-based, so 0, 7 or a Biome value past the last row throws
            // IndexOutOfRangeException.
            return StickerLocations[(int)biome][stickerNum - 1];
        }

        public Point GetLocationForStickerSheet(Biome biome)
        {
            return StickerSheetLocations[(int)biome];
        }

    }
}
