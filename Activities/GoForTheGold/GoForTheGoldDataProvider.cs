/*
 * Supplies the word sets, teleporters and monsters for each map and dataset of the activity. Word
 * sets are read through an IDynamicDataProvider, which can be seeded with JSON at construction,
 * and become GoForTheGoldDatasetData with spaces replaced by underscores. Teleporter pairs and
 * monster lists are fixed per map number in switch statements rather than read from data.
 */
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.GoForTheGold
{
    public class GoForTheGoldDataProvider
    {
        readonly IDynamicDataProvider _dynamicDataProvider;
        /// <summary>
        /// Map numbers the activity uses. Of these, 6, 10 and 13 have teleporters in
        /// GetTeleportForMap; 8 and 9 have none.
        /// </summary>
        public int[] Maps = new[] {6, 8, 9, 10, 13};


        public GoForTheGoldDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Loads the JSON into the shared provider first, so later GetDatasetData calls read from
        /// it.
        /// </summary>
        public GoForTheGoldDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }


        public GoForTheGoldDatasetData GetDatasetData(int dataset)
        {
            var datasetjson = _dynamicDataProvider.GetDatasetJson(dataset);

            var result = new GoForTheGoldDatasetData();
            result.DS = dataset;

            var wordSets = _dynamicDataProvider.ToArrayOfDictionaries(datasetjson["WordSets"]);

            // When the conversion gives null, the method returns null rather than an empty result,
            // so callers must check before use.
            if (wordSets == null) return null;

            foreach (var wordSet in wordSets)
            {
                // Each word set is read from the keys "T", "D1" and "D2", cast to string and given
                // underscores; for example, "gold bar" becomes "gold_bar".
                result.WordSets.Add(new GoForTheGoldWordSet(SubstituteUnderscoreForSpace((string) wordSet["T"]),
                    SubstituteUnderscoreForSpace((string) wordSet["D1"]),
                    SubstituteUnderscoreForSpace((string) wordSet["D2"])));
            }

            return result;
        }

        string SubstituteUnderscoreForSpace(string word)
        {
            return word.Replace(" ", "_");
        }

        public List<TeleportPair> GetTeleportForMap(int map)
        {
            // Stays null for maps without a case, such as 8, 9 or any unlisted number, so callers
            // get null rather than an empty list.
            List<TeleportPair> teleporters = null;
            switch (map)
            {
                case 6:
                    teleporters = new List<TeleportPair>
                    {
                        new TeleportPair(
                            new QuaviTix.Point(50, 52),
                            new QuaviTix.Point(750, 461))
                    };
                    break;
                case 10:
                    teleporters = new List<TeleportPair>
                    {
                        new TeleportPair(
                            new QuaviTix.Point(52, 48),
                            new QuaviTix.Point(448, 351)),
                        new TeleportPair(
                            new QuaviTix.Point(703, 50),
                            new QuaviTix.Point(550, 141)),
                        new TeleportPair(
                            new QuaviTix.Point(46, 459),
                            new QuaviTix.Point(550, 466))
                    };
                    break;
                case 13:
                    teleporters = new List<TeleportPair>
                    {
                        new TeleportPair(
                            new QuaviTix.Point(38, 41),
                            new QuaviTix.Point(452, 463)),
                        new TeleportPair(
                            new QuaviTix.Point(762, 463),
                            new QuaviTix.Point(762, 40))
                    };
                    break;
            }
            return teleporters;
        }

        public List<MonsterName> GetMonstersForMap(int mapNumber)
        {
            switch (mapNumber)
            {
                case 6:
                    return new List<MonsterName>(new[] {MonsterName.greenMonster});
                case 8:
                    return new List<MonsterName>(new[] {MonsterName.mummy});
                case 9:
                    return new List<MonsterName>(new[] {MonsterName.redDevil});
                case 10:
                    return new List<MonsterName>(new[] {MonsterName.catapillar});
                case 13:
                    return new List<MonsterName>(new[] {MonsterName.linusGirl, MonsterName.orangeThing});
                // Any number without its own case, including ones outside Maps, falls back to a
                // single linusGirl.
                default:
                    return new List<MonsterName>(new[] {MonsterName.linusGirl});
            }
        }
    }
}
