/*
 * Turns dataset JSON held by an IDynamicDataProvider into typed AffixActionDatasetData, and also
 * supplies fixed layout points, sample affixes and colour offsets for each belt. GetAffixData asks
 * the provider for one dataset as a keyed object and converts each top-level field. It then has
 * the provider turn each entry of Words into a dictionary, which ReCreateWord converts. The
 * provider is the only shared state.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;
using Belt = Imagine.Activities.AffixAction.AffixAction.Belt;

namespace Imagine.Activities.AffixAction
{
    public class AffixActionDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;
        public AffixActionDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the single-argument constructor first, so _dynamicDataProvider is assigned
        /// before LoadJson is called on it.
        /// </summary>
        public AffixActionDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// Each call builds a new AffixActionPoints, so a caller can change its public arrays
        /// without affecting later calls.
        /// </summary>
        public AffixActionPoints GetAffixPoints()
        {
            return new AffixActionPoints();
        }
        public AffixSampleData GetAffixSampleData()
        {
            return new AffixSampleData();
        }

        /// <summary>
        /// Maps a belt to a fixed hue shift. White, Purple, Brown and Black give 0, as does any
        /// value not listed, through the return after the switch.
        /// </summary>
        public float GetHueShiftForBeltColor(Belt belt)
        {
            switch (belt)
            {
                case Belt.White: return 0;
                case Belt.Yellow: return -0.67f;
                case Belt.Orange: return -0.74f;
                case Belt.Green: return -0.51f;
                case Belt.Blue: return -0.28f;
                case Belt.Purple: return 0;
                case Belt.Brown: return 0;
                case Belt.Black: return 0;
            }
            return 0;
        }

        /// <summary>
        /// Only Black gets a value offset, -1; every other belt gets 0.
        /// </summary>
        public float GetValueOffsetForBeltColor(Belt belt)
        {
            switch (belt)
            {
                case Belt.Black: return -1;
                 default: return 0;
            }
        }

        /// <summary>
        /// Only White gets a saturation offset, -1; every other belt gets 0.
        /// </summary>
        public float GetSaturationOffsetForBeltColor(Belt belt)
        {
            switch (belt)
            {
                case Belt.White: return -1;
                default: return 0;
            }
        }

        /// <summary>
        /// Reads the dataset fields by key. With System.Convert, a null value becomes 0 for
        /// integers and an empty string for strings rather than throwing.
        /// </summary>
        public AffixActionDatasetData GetAffixData(int dataset)
        {
            var duhData = _dynamicDataProvider.GetDatasetJson(dataset);

            // We use cast here as the Words object will be enumerable.
            var affixWords = ((System.Collections.IEnumerable) duhData["Words"]).Cast<object>().Select(word => ReCreateWord(_dynamicDataProvider.ToDictionary(word))).ToList();
            return new AffixActionDatasetData
            {
                Dataset = System.Convert.ToInt32(duhData["Dataset"]),
                BeltColor = System.Convert.ToString(duhData["BeltColor"]),
                PrefixOptions = _dynamicDataProvider.ToStringArray(duhData["PrefixOptions"]),
                RootOptions = _dynamicDataProvider.ToStringArray(duhData["RootOptions"]),
                SuffixOptions = _dynamicDataProvider.ToStringArray(duhData["SuffixOptions"]),
                AvailableMoves = System.Convert.ToInt32(duhData["AvailableMoves"]),
                Words = affixWords
            };
        }

        /// <summary>
        /// Indexes the dictionary directly, so a missing key throws KeyNotFoundException. A null
        /// boolean value converts to false.
        /// </summary>
        private AffixActionWordData ReCreateWord(Dictionary<string, object> affixWord)
        {
            return new AffixActionWordData
                {
                    Dataset = System.Convert.ToInt32(affixWord["Dataset"]),
                    PromptAudio = System.Convert.ToString(affixWord["PromptAudio"]),
                    SpellingChange = System.Convert.ToBoolean(affixWord["SpellingChange"]),
                    SpellingMarks = System.Convert.ToString(affixWord["SpellingMarks"]),
                    NeedsPrefix = System.Convert.ToBoolean(affixWord["NeedsPrefix"]),
                    NeedsSuffix = System.Convert.ToBoolean(affixWord["NeedsSuffix"]),
                    CorrectPrefix = System.Convert.ToString(affixWord["CorrectPrefix"]),
                    CorrectRoot = System.Convert.ToString(affixWord["CorrectRoot"]),
                    CorrectSuffix = System.Convert.ToString(affixWord["CorrectSuffix"]),
                    TargetWord = System.Convert.ToString(affixWord["TargetWord"]),
                    TargetWordAudio = System.Convert.ToString(affixWord["TargetWordAudio"]),
                    ClickAudio = System.Convert.ToString(affixWord["ClickAudio"])
                };
        }

    }
}
