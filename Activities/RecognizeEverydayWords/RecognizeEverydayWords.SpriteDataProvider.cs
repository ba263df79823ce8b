/*
 * Supplies per-dataset content for the activity: the target words come from JSON held by an
 * injected dynamic data provider, and the animation flags come from a fixed table keyed by dataset
 * number. The two-argument constructor loads the JSON into that provider first. The one-argument
 * constructor loads nothing itself. GetDatasetData and GetIsAnimationData are read together by
 * position, so the word at index i pairs with the flag at index i. A small dictionary extension
 * gives lookups that do not throw on a missing key.
 */
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using Imagine.Interface.Framework;

namespace Imagine.Activities.RecognizeEverydayWords
{
    /// <summary>
    /// The class is static because C# requires extension methods to live in a static class, so
    /// callers write dictionary.GetValueForKey(key).
    /// </summary>
    public static class RecognizeWordsData
    {
        /// <summary>
        /// Returns null, the default for string, when the key is missing instead of throwing.
        /// </summary>
        public static string GetValueForKey(this Dictionary<string, string> data, string key)
        {
            // TryGetValue leaves the out variable at default(string) when the key is absent, so
            // the return value is ignored on purpose; a null key still throws
            // ArgumentNullException, as it does for Dictionary.
            data.TryGetValue(key, out string retVal);
            return retVal;
        }
    }

    /// <summary>
    /// Holds no state other than the provider, so two instances built over the same provider read
    /// the same loaded data.
    /// </summary>
    public class RecognizeEverydayWordsDataProvider
    {
        /// <summary>
        /// The provider is passed in rather than created here, so anything loaded into it through
        /// the JSON constructor is also visible to every other holder of that instance.
        /// </summary>
        private readonly IDynamicDataProvider _dynamicDataProvider;
        public RecognizeEverydayWordsDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Loads the JSON into the shared provider once, before any dataset is read.
        /// </summary>
        public RecognizeEverydayWordsDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            // The constructor chaining runs first, so the field is already assigned when LoadJson
            // is called on it.
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// The dataset JSON must have a TargetWords entry; its array order is the item order that
        /// GetIsAnimationData flags line up with.
        /// </summary>
        public string[] GetDatasetData(int dataset)
        {
            // The dataset number is passed straight through; what an unknown number yields is left
            // to the provider.
            var json = _dynamicDataProvider.GetDatasetJson(dataset);
                
            // For the flags to line up, this array should have the length that GetIsAnimationData
            // gives for the same dataset: 5 for odd sets up to 49, 6 for even sets up to 50, and
            // 10 for sets 51 to 60.
            return _dynamicDataProvider.ToStringArray(json["TargetWords"]);
        }
                      
        /// <summary>
        /// One flag per item, in the same order as the dataset's target words; true marks an
        /// animated item.
        /// </summary>
        public bool[] GetIsAnimationData(int dataset)
        {
            // From 1 to 50, odd sets have five items with none animated and even sets have six
            // with the last two animated.
            switch (dataset)
            {
                case 1:
                    return new[] { false, false, false, false, false};
                // Worked example: dataset 2 gives six flags with indexes 4 and 5 true, so only its
                // fifth and sixth target words are treated as animated.
                case 2:
                    return new[] { false, false, false, false, true, true};
                case 3:
                    return new[] { false, false, false, false, false};
                case 4:
                    return new[] { false, false, false, false, true, true};
                case 5:
                    return new[] { false, false, false, false, false };
                case 6:
                    return new[] { false, false, false, false, true, true };
                case 7:
                    return new[] { false, false, false, false, false };
                case 8:
                    return new[] { false, false, false, false, true, true };
                case 9:
                    return new[] { false, false, false, false, false };
                case 10:
                    return new[] { false, false, false, false, true, true };
                case 11:
                    return new[] { false, false, false, false, false };
                case 12:
                    return new[] { false, false, false, false, true, true };
                case 13:
                    return new[] { false, false, false, false, false };
                case 14:
                    return new[] { false, false, false, false, true, true };
                case 15:
                    return new[] { false, false, false, false, false };
                case 16:
                    return new[] { false, false, false, false, true, true };
                case 17:
                    return new[] { false, false, false, false, false };
                case 18:
                    return new[] { false, false, false, false, true, true };
                case 19:
                    return new[] { false, false, false, false, false };
                case 20:
                    return new[] { false, false, false, false, true, true };
                case 21:
                    return new[] { false, false, false, false, false };
                case 22:
                    return new[] { false, false, false, false, true, true };
                case 23:
                    return new[] { false, false, false, false, false };
                case 24:
                    return new[] { false, false, false, false, true, true };
                case 25:
                    return new[] { false, false, false, false, false };
                case 26:
                    return new[] { false, false, false, false, true, true };
                case 27:
                    return new[] { false, false, false, false, false };
                case 28:
                    return new[] { false, false, false, false, true, true };
                case 29:
                    return new[] { false, false, false, false, false };
                case 30:
                    return new[] { false, false, false, false, true, true };
                case 31:
                    return new[] { false, false, false, false, false };
                case 32:
                    return new[] { false, false, false, false, true, true };
                case 33:
                    return new[] { false, false, false, false, false };
                case 34:
                    return new[] { false, false, false, false, true, true };
                case 35:
                    return new[] { false, false, false, false, false };
                case 36:
                    return new[] { false, false, false, false, true, true };
                case 37:
                    return new[] { false, false, false, false, false };
                case 38:
                    return new[] { false, false, false, false, true, true };
                case 39:
                    return new[] { false, false, false, false, false };
                case 40:
                    return new[] { false, false, false, false, true, true };
                case 41:
                    return new[] { false, false, false, false, false };
                case 42:
                    return new[] { false, false, false, false, true, true };
                case 43:
                    return new[] { false, false, false, false, false };
                case 44:
                    return new[] { false, false, false, false, true, true };
                case 45:
                    return new[] { false, false, false, false, false };
                case 46:
                    return new[] { false, false, false, false, true, true };
                case 47:
                    return new[] { false, false, false, false, false };
                case 48:
                    return new[] { false, false, false, false, true, true };
                case 49:
                    return new[] { false, false, false, false, false };
                case 50:
                    return new[] { false, false, false, false, true, true };
                // From 51 to 60 each set has ten items, with the animated ones, if any, always at
                // the end.
                case 51:
                    // Dataset 51 has indexes 8 and 9 true, which makes the last two of its ten
                    // items animated.
                    return new[] { false, false, false, false, false, false, false, false, true, true };
                case 52:
                    // Dataset 52 has indexes 7, 8 and 9 true, which makes the last three items
                    // animated; sets 54, 55, 57 and 60 follow the same pattern.
                    return new[] { false, false, false, false, false, false, false, true, true, true };
                case 53:
                    // Dataset 53 has ten false flags, so none of its items animate; set 56 is the
                    // same.
                    return new[] { false, false, false, false, false, false, false, false, false, false };
                case 54:
                    return new[] { false, false, false, false, false, false, false, true, true, true };
                case 55:
                    return new[] { false, false, false, false, false, false, false, true, true, true };
                case 56:
                    return new[] { false, false, false, false, false, false, false, false, false, false };
                case 57:
                    return new[] { false, false, false, false, false, false, false, true, true, true };
                case 58:
                    // Dataset 58 is the only set in this range with a single animated item, the
                    // last one at index 9.
                    return new[] { false, false, false, false, false, false, false, false, false, true };
                case 59:
                    // Dataset 59 repeats the pattern of 51, with the last two of ten items
                    // animated.
                    return new[] { false, false, false, false, false, false, false, false, true, true };
                case 60:
                    return new[] { false, false, false, false, false, false, false, true, true, true };
            }

            // Any number outside 1 to 60, including zero and negatives, falls through to null
            // rather than an empty array, so callers that index or count the result need a null
            // check.
            return null;
        }
    }
}
