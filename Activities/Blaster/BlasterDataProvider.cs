/*
 * Turns JSON word data into the target words and distractors for a Blaster round. The JSON is
 * loaded into the injected dynamic data provider, either by the string constructor or beforehand
 * by the caller. GetData then looks up one numbered data set and parses its "Words" array. For
 * each entry it takes the "Target" word and the distractor list that matches the requested
 * difficulty. Ship only bundles a rocket graphic, its start point and end Y, laser points, laser
 * name and laser audio, all set once by its constructor.
 */
using System.Collections.Generic;
using System.Globalization;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Blaster
{
    public class WordAndDistractors
    {
        public string Word { get; set; }
        /// <summary>
        /// Starts as an empty list, so a word keeps an empty list when GetData's switch matches
        /// none of the three difficulties.
        /// </summary>
        public List<string> Distractors
        {
            get { return _distractors; }
            set { _distractors = value; }
        }
        private List<string> _distractors = new List<string>();
    }
    public class Ship
    {
        public IGraphic Rocket { get; private set; }
        public QuaviTix.Point ShipLocationStart { get; private set; }
        public double ShipYLocationEnd { get; private set; }
        public List<QuaviTix.Point> LaserLocations { get; private set; }
        public IAudio LaserAudio { get; private set; }
        public string LaserName { get; private set; }

        public Ship(IGraphic rocket, QuaviTix.Point shipLocationStart, double shipYLocationEnd, string laserName, List<QuaviTix.Point> laserLocations, IAudio laserAudio)
        {
            Rocket = rocket;
            ShipLocationStart = shipLocationStart;
            ShipYLocationEnd = shipYLocationEnd;
            LaserName = laserName;
            LaserLocations = laserLocations;
            LaserAudio = laserAudio;
        }
    }

    public class BlasterDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider; 
        
        public BlasterDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the other constructor first, so _dynamicDataProvider is assigned before
        /// LoadJson is called on it.
        /// </summary>
        public BlasterDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }
        
        /// <summary>
        /// The data set key is the number's invariant-culture string, so dataSetNum 3 looks up "3".
        /// A missing "Words", "Target" or distractor key makes the Dictionary indexer throw
        /// KeyNotFoundException, and the whole call fails rather than skipping that entry.
        /// </summary>
        public virtual List<WordAndDistractors> GetData(int dataSetNum, WordDifficultyType difficulty)
        {
            // Level is in a json object
            var dataSets = _dynamicDataProvider.Get<Dictionary<string,object>>(dataSetNum.ToString(CultureInfo.InvariantCulture));
            
            // Words are in an array
            var words = _dynamicDataProvider.GetFromJson<List<Dictionary<string, object>>>(dataSets["Words"].ToString());
            
            // Words come back in the same order as the JSON array, one WordAndDistractors per
            // entry, duplicates included.
            var wordList = new List<WordAndDistractors>();
            foreach (var w in words)
            {
                var word = new WordAndDistractors();
                word.Word = (w["Target"].ToString());
                // Each difficulty reads its own key, for example Medium reads "MediumDistractors".
                // The value is an object, so its string form is parsed again as JSON into a list
                // of strings.
                switch (difficulty)
                {
                    case WordDifficultyType.Easy:
                        word.Distractors = (_dynamicDataProvider.GetFromJson<List<string>>(w["EasyDistractors"].ToString()));
                        break;
                    case WordDifficultyType.Medium:
                        word.Distractors = (_dynamicDataProvider.GetFromJson<List<string>>(w["MediumDistractors"].ToString()));
                        break;
                    case WordDifficultyType.Hard:
                        word.Distractors = (_dynamicDataProvider.GetFromJson<List<string>>(w["HardDistractors"].ToString()));
                        break;
                }
                wordList.Add(word);
            }
            return wordList;
        }
    }
}
