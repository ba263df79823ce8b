/*
 * Builds the data a syllable story activity needs for one dataset. GetDatasetData asks the
 * injected dynamic data provider for that dataset's JSON and turns each question into a
 * SyllableStoryData entry. GetNextState hands out a fixed sequence of state numbers per dataset
 * from queues the instance owns, so each sequence is used up as it is read and never refilled. The
 * remaining getters are pure lookups of hard-coded positions, font sizes and animation names,
 * keyed by dataset and pass count. For combinations they don't list, they fall back to a default
 * Point, 48, or an empty string.
 */
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.SyllableStory
{
    public class SyllableStoryDataProvider
    {

        private readonly IDynamicDataProvider _dynamicDataProvider;

        /// <summary>
        /// The queues match datasets 1, 2 and 3 by list position, because GetNextState indexes with
        /// dataset - 1. Dequeue removes items, so each sequence can be walked only once per
        /// provider instance.
        /// </summary>
        private readonly List<Queue<int>> _stateFlow = new List<Queue<int>>
        {
            new Queue<int>(new[] {2, 3, 13, 7, 10, 11, 13, 14, 12, 17} ),
            new Queue<int>(new[] {2, 13, 7, 10, 11, 13, 14, 2, 10, 11, 13, 14, 17} ),
            new Queue<int>(new[] {13, 2, 13, 7, 10, 11, 13, 14, 2, 7, 10, 11, 14, 2, 7, 10, 11, 13, 14, 13, 2, 13, 17} )
        };


        public SyllableStoryDataProvider( IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// The chained constructor runs first, so _dynamicDataProvider is assigned before LoadJson
        /// is called on it.
        /// </summary>
        public SyllableStoryDataProvider( string json, IDynamicDataProvider dynamicDataProvider) : this( dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson( json);
        }

        /// <summary>
        /// Reads the "Dataset" and "QuestionInfos" keys through the Dictionary indexer, so a
        /// missing key throws KeyNotFoundException instead of yielding a partial result.
        /// Convert.ToInt32 accepts a boxed number or a numeric string for "Dataset".
        /// </summary>
        public SyllableStoryData GetDatasetData( int dataset)
        {
            Dictionary<string, object> datasetJson = _dynamicDataProvider.GetDatasetJson( dataset);
            int dat = System.Convert.ToInt32(datasetJson["Dataset"]);

            var data = new SyllableStoryData {Dataset = dat};

            Dictionary<string, object>[] questionInfos =
                _dynamicDataProvider.ToArrayOfDictionaries( datasetJson["QuestionInfos"]);
            // If the provider can't turn QuestionInfos into an array and returns null, the result
            // keeps its dataset number but gets no entries added.
            if( questionInfos != null)
            {
                foreach( Dictionary<string, object> qi in questionInfos)
                {
                    var entry = new SyllableStoryData.Entry();
                    Dictionary<string, object>[] questionItems =
                        _dynamicDataProvider.ToArrayOfDictionaries( qi["QuestionItems"]);
                    // A question whose items convert to null is skipped entirely, so Entries can
                    // hold fewer items than QuestionInfos.
                    if( questionItems != null)
                    {
                        // Items are read by fixed position 1 to 4, and item 0 is never read. A
                        // question with fewer than five items throws IndexOutOfRangeException.
                        // Because of the as-cast, a Text that isn't a string becomes null instead
                        // of throwing.
                        entry.TargetSentence = questionItems[1]["Text"] as string;
                        entry.TargetWord = questionItems[2]["Text"] as string;
                        entry.FirstSyllable = questionItems[3]["Text"] as string;
                        entry.SecondSyllable = questionItems[4]["Text"] as string;
                        data.Entries.Add(entry);
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// dataset is 1-based. For example, with dataset 2 the first call returns 2 and the second
        /// returns 13. A dataset outside 1 to 3 throws ArgumentOutOfRangeException from the list
        /// indexer. Calling again after a queue is empty throws InvalidOperationException from
        /// Dequeue.
        /// </summary>
        public int GetNextState( int dataset)
        {
            return _stateFlow[dataset - 1].Dequeue();
        }

        /// <summary>
        /// Dataset 1 ignores timesThrough, while datasets 2 and 3 choose by pass. For example,
        /// dataset 3 pass 2 gives (75, 50). Dataset 3 pass 5, or any unlisted dataset, returns the
        /// default-constructed Point.
        /// </summary>
        public Point GetPageTextLocation( int dataset, int timesThrough)
        {
            var loc = new Point();

            switch( dataset)
            {
                case 1:
                    loc = new Point( 67, 137);
                    break;
                case 2:
                    switch( timesThrough)
                    {
                        case 1:
                            loc = new Point( 75, 65);
                            break;
                        case 2:
                            loc = new Point( 75, 65);
                            break;
                    }
                    break;
                case 3:
                    switch( timesThrough)
                    {
                        case 1:
                            loc = new Point( 75, 65);
                            break;
                        case 2:
                            loc = new Point( 75, 50);
                            break;
                        case 3:
                            loc = new Point( 75, 50);
                            break;
                        case 4:
                            loc = new Point( 75, 50);
                            break;
                    }
                    break;
            }
            return loc;
        }

        public double GetPageTextFontSize( int dataset, int timesThrough)
        {
            // 48 is both the starting value and dataset 1's size, so every unlisted combination
            // also gets 48. Dataset 3 shrinks pass by pass: 40, 32, 28, 28. The int is widened to
            // double on return.
            int fontsize = 48;
            switch( dataset)
            {
                case 1:
                    fontsize = 48;
                    break;
                case 2:
                    switch( timesThrough)
                    {
                        case 1:
                            fontsize = 48;
                            break;
                        case 2:
                            fontsize = 42;
                            break;
                    }
                    break;
                case 3:
                    switch( timesThrough)
                    {
                        case 1:
                            fontsize = 40;
                            break;
                        case 2:
                            fontsize = 32;
                            break;
                        case 3:
                            fontsize = 28;
                            break;
                        case 4:
                            fontsize = 28;
                            break;
                    }
                    break;
            }
            return fontsize;
        }

        /// <summary>
        /// Dataset 2 pass 2 reuses dataset 1's graphic position (449, 93). Every other listed case
        /// has its own position.
        /// </summary>
        public Point GetPageGraphicLocation( int dataset, int timesThrough)
        {
            var loc = new Point();
            switch( dataset)
            {
                case 1:
                    loc = new Point( 449, 93);
                    break;
                case 2:
                    switch( timesThrough)
                    {
                        case 1:
                            loc = new Point( 607, 408);
                            break;
                        case 2:
                            loc = new Point( 449, 93);
                            break;
                    }
                    break;
                case 3:
                    switch( timesThrough)
                    {
                        case 1:
                            loc = new Point( 560, 366);
                            break;
                        case 2:
                            loc = new Point( 447, 63);
                            break;
                        case 3:
                            loc = new Point( 610, 227);
                            break;
                        case 4:
                            loc = new Point( 427, 65);
                            break;
                    }
                    break;
            }
            return loc;
        }

        /// <summary>
        /// Dataset 3 lists only passes 1 to 3 here, while the text and graphic getters go up to
        /// pass 4. Pass 4 of dataset 3 therefore gets the default Point.
        /// </summary>
        public Point GetSplitBoxLocation( int dataset, int timesThrough)
        {
            Point loc = new Point();
            switch( dataset)
            {
                case 1:
                    loc = new Point( 375, 200);
                    break;
                case 2:
                    switch( timesThrough)
                    {
                        case 1:
                            loc = new Point( 375, 200);
                            break;
                        case 2:
                            loc = new Point( 400, 200);
                            break;
                    }
                    break;
                case 3:
                    switch( timesThrough)
                    {
                        case 1:
                            loc = new Point( 373, 200);
                            break;
                        case 2:
                            loc = new Point( 344, 200);
                            break;
                        case 3:
                            loc = new Point( 451, 200);
                            break;
                    }
                    break;
            }

            return loc;
        }

        /// <summary>
        /// Every listed separator sits at y 228, 28 below the split box's y of 200, and a little
        /// left of it. For example, dataset 3 pass 3 puts the box at x 451 and the separator at x
        /// 441. Like the split box, dataset 3 pass 4 falls back to the default Point.
        /// </summary>
        public Point GetPostSplitSeparatorLocation( int dataset, int timesThrough)
        {
            var loc = new Point();
            switch( dataset)
            {
                case 1:
                    loc = new Point( 373, 228);
                    break;
                case 2:
                    switch( timesThrough)
                    {
                        case 1:
                            loc = new Point( 373, 228);
                            break;
                        case 2:
                            loc = new Point( 394, 228);
                            break;
                    }
                    break;
                case 3:
                    switch( timesThrough)
                    {
                        case 1:
                            loc = new Point( 362, 228);
                            break;
                        case 2:
                            loc = new Point( 327, 228);
                            break;
                        case 3:
                            loc = new Point( 441, 228);
                            break;
                    }
                    break;
            }

            return loc;
        }

        /// <summary>
        /// Keyed by a separate animation counter that runs further than the page passes: up to 2, 3
        /// and 6 for datasets 1, 2 and 3. "Animation2" recurs in every dataset, twice in dataset 3.
        /// Any unlisted combination returns the empty string instead of throwing.
        /// </summary>
        public string GetAnimationIndex( int dataset, int animationTimesThrough)
        {
            string anim = "";
            switch( dataset)
            {
                case 1:
                    switch( animationTimesThrough)
                    {
                        case 1:
                            anim = "Animation1";
                            break;
                        case 2:
                            anim = "Animation2";
                            break;
                    }
                    break;
                case 2:
                    switch( animationTimesThrough)
                    {
                        case 1:
                            anim = "Animation3";
                            break;
                        case 2:
                            anim = "Animation2";
                            break;
                        case 3:
                            anim = "Animation4";
                            break;
                    }
                    break;
                case 3:
                    switch( animationTimesThrough)
                    {
                        case 1:
                            anim = "Animation5";
                            break;
                        case 2:
                            anim = "Animation6";
                            break;
                        case 3:
                            anim = "Animation2";
                            break;
                        case 4:
                            anim = "Animation2";
                            break;
                        case 5:
                            anim = "Animation7";
                            break;
                        case 6:
                            anim = "Animation8";
                            break;
                    }
                    break;
            }
            return anim;
        }
    }
}
