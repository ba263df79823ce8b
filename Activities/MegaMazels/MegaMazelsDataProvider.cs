/*
 * Supplies the MegaMazels activity with fixed screen positions and sprite names, and turns word
 * data held by an IDynamicDataProvider into MegaMazelsData records. Either constructor stores the
 * provider, and the JSON constructor also loads its text into it. After that, GetWordsForDataSet
 * can look up a data set by number, read its Words list and copy each word's fields into a record.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.MegaMazels
{
    public class MegaMazelsDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

		/// <summary>
		/// Seven points, the same count as MegaMazelNames; two of them have negative y values.
		/// </summary>
		public readonly Point[] MegaMazelPositions =
		{
			new Point (117, 14),
			new Point (236, 101),
			new Point (346, 64),
			new Point (449, 104),
			new Point (579, 26),
			new Point (231, -19),
			new Point (486, -16),
			
		};
		
		/// <summary>
		/// Thirty-seven points, three fewer than the forty entries in MazelNames.
		/// </summary>
		public readonly Point[] NormalMazelPositions =
		{
			new Point (715, 52),
			new Point (694, 221),
			new Point (712, 286),
			new Point (642, 412),
			new Point (708, 427),
			new Point (124, 470),
			new Point (038, 514),
			new Point (008, 286),
			new Point (064, 285),
			new Point (064, 192),
			new Point (036, 041),
			new Point (193, 465),
			new Point (264, 387),
			new Point (471, 397),
			new Point (542, 449),
			new Point (415, 457),
			new Point (147, 258),
			new Point (238, 264),
			new Point (577, 190),
			new Point (642, 190),
			new Point (446, 232),
			new Point (544, 259),
			new Point (608, 259),
			new Point (583, 343),
			new Point (536, 385),
			new Point (593, 395),
			new Point (510, 329),
			new Point (406, 402),
			new Point (447, 339),
			new Point (383, 343),
			new Point (319, 347),
			new Point (335, 412),
			new Point (200, 350),
			new Point (068, 396),
			new Point (197, 408),
			new Point (129, 415),
			new Point (363, 263),
		};

		public readonly string[] MazelNames =
		{
			"mazel_alien1",
			"mazel_alien2",
			"mazel_alien3",
			"mazel_alien4",
			"mazel_fish1",
			"mazel_fish2",
			"mazel_fish3",
			"mazel_fish4",
			"mazel_mutant1",
			"mazel_mutant2",
			"mazel_mutant3",
			"mazel_mutant4",
			"mazel_owl1",
			"mazel_owl2",
			"mazel_owl3",
			"mazel_owl4",
			"mazel_rock1",
			"mazel_rock2",
			"mazel_rock3",
			"mazel_rock4",

			"mazel_crystal1",
			"mazel_crystal2",
			"mazel_crystal3",
			"mazel_crystal4",
			"mazel_cyclops1",
			"mazel_cyclops2",
			"mazel_cyclops3",
			"mazel_cyclops4",
			"mazel_gourd1",
			"mazel_gourd2",
			"mazel_gourd3",
			"mazel_gourd4",
			"mazel_gremlin1",
			"mazel_gremlin2",
			"mazel_gremlin3",
			"mazel_gremlin4",
			"mazel_ogre1",
			"mazel_ogre2",
			"mazel_ogre3",
			"mazel_ogre4"
		};

		public readonly string[] MegaMazelNames =
		{
			"mega_cloud",
			"mega_fire",
			"mega_water",
			"mega_beast",
			"mega_earth",
			"mega_fungus",
			"mega_plant"
		};

        public MegaMazelsDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the other constructor first, so _dynamicDataProvider is already set when
        /// LoadJson is called on it.
        /// </summary>
        public MegaMazelsDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// Virtual, so a subclass may override how the word records are produced.
        /// </summary>
        public virtual MegaMazelsData[] GetWordsForDataSet(int dataSetNum)
        {
            // Data sets are keyed by their number as text, formatted with the invariant culture so
            // that, for example, 12 always becomes "12" whatever the current culture.
            var set = _dynamicDataProvider.Get<Dictionary<string, object>>(dataSetNum.ToString(CultureInfo.InvariantCulture));
            var words = _dynamicDataProvider.ToArrayOfDictionaries(set["Words"]);
            var poco = new List<MegaMazelsData>();

            foreach (var word in words)
            {
                var data = new MegaMazelsData
                {
                    TargetWord = (string)word["TargetWord"],
                    Syllables = (string)word["Syllables"],
                    Distractor1 = (string)word["Distractor1"],
                    Distractor2 = (string)word["Distractor2"],
                };

                // Commercial is optional: a null entry leaves the record's value null, while any
                // other value goes through Convert.ToInt32, so a stored 2 or "2" both give 2.
                int? commercial = null;

                if (word["Commercial"] != null)
                {
                    commercial = Convert.ToInt32(word["Commercial"]);
                }

                data.Commercial = commercial;

                poco.Add(data);
            }

            // Records keep the order of the Words list, and an empty list yields an empty array.
            return poco.ToArray();
        }
    }
}
