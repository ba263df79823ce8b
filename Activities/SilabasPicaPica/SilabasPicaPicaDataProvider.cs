/*
 * Reads one dataset from JSON through the dynamic data provider into a SilabasPicaPicaDatasetData
 * and answers lookups on it. GetDatasetData expects keys A, E, I, O and U, each holding Target,
 * Blank, Syllable, Distractor1 and Distractor2, plus DatasetNum, Part2Consonant and a Part2 array
 * of Blank, Vowel and Target entries. The Part 1 getters choose a vowel record by a lowercase
 * vowel string, while the Part 2 getters index into the Part2 list. The remaining methods map
 * indices to fixed pepper positions, assessment pepper names and positions, and reward animation
 * names, returning Point.Origin or "" outside their ranges.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.SilabasPicaPica {
    public class SilabasPicaPicaDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public SilabasPicaPicaDataProvider(IDynamicDataProvider dynamicDataProvider) {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// This overload loads the JSON into the provider before returning. The single-argument
        /// constructor uses the provider as it is given.
        /// </summary>
        public SilabasPicaPicaDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider) {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// Reads the dataset's JSON, turns each vowel's nested object into a dictionary, and copies
        /// its five string fields into a vowel record.
        /// </summary>
        public SilabasPicaPicaDatasetData GetDatasetData(int dataset)
        {
            var jsonData = _dynamicDataProvider.GetDatasetJson(dataset);
            var a = _dynamicDataProvider.ToDictionary(jsonData["A"]);
            var e = _dynamicDataProvider.ToDictionary(jsonData["E"]);
            var i = _dynamicDataProvider.ToDictionary(jsonData["I"]);
            var o = _dynamicDataProvider.ToDictionary(jsonData["O"]);
            var u = _dynamicDataProvider.ToDictionary(jsonData["U"]);

            // DatasetNum goes through Convert.ToInt32, so a numeric JSON value of any stored
            // numeric type is accepted.
            var datasetData = new SilabasPicaPicaDatasetData
            {
                DatasetNum = Convert.ToInt32(jsonData["DatasetNum"]),
                Part2Consonant = (string) jsonData["Part2Consonant"],
                A = new SilabasPicaPicaVowelData
                {
                    Target = (string)a["Target"],
                    Blank = (string)a["Blank"],
                    Syllable = (string)a["Syllable"],
                    Distractor1 = (string)a["Distractor1"],
                    Distractor2 = (string)a["Distractor2"],
                },
                E = new SilabasPicaPicaVowelData
                {
                    Target = (string)e["Target"],
                    Blank = (string)e["Blank"],
                    Syllable = (string)e["Syllable"],
                    Distractor1 = (string)e["Distractor1"],
                    Distractor2 = (string)e["Distractor2"],
                },
                I = new SilabasPicaPicaVowelData
                {
                    Target = (string)i["Target"],
                    Blank = (string)i["Blank"],
                    Syllable = (string)i["Syllable"],
                    Distractor1 = (string)i["Distractor1"],
                    Distractor2 = (string)i["Distractor2"],
                },
                O = new SilabasPicaPicaVowelData
                {
                    Target = (string)o["Target"],
                    Blank = (string)o["Blank"],
                    Syllable = (string)o["Syllable"],
                    Distractor1 = (string)o["Distractor1"],
                    Distractor2 = (string)o["Distractor2"],
                },
                U = new SilabasPicaPicaVowelData
                {
                    Target = (string)u["Target"],
                    Blank = (string)u["Blank"],
                    Syllable = (string)u["Syllable"],
                    Distractor1 = (string)u["Distractor1"],
                    Distractor2 = (string)u["Distractor2"],
                },
                Part2 = new List<SilabasPicaPicaPart2Data>()
            };

            // The Part2 array is cast to an array of dictionaries, and entries are appended in
            // array order, so index n in the Part 2 getters is the nth JSON entry.
            foreach (var part2Data in (Dictionary<string, object>[])_dynamicDataProvider.ToArrayOfDictionaries(jsonData["Part2"]))
            {
                datasetData.Part2.Add(new SilabasPicaPicaPart2Data
                {
                    Blank = (string)part2Data["Blank"],
                    Vowel = (string)part2Data["Vowel"],
                    Target = (string)part2Data["Target"],
                });
            }

            return datasetData;
        }

        /// <summary>
        /// The switch compares strings exactly, so "A" or any other value returns "" rather than a
        /// vowel's blank.
        /// </summary>
        public string GetPart1Blank(SilabasPicaPicaDatasetData data, string vowel)
        {
            var blank = "";
            switch (vowel)
            {
                case "a":
                    blank = data.A.Blank;
                    break;
                case "e":
                    blank = data.E.Blank;
                    break;
                case "i":
                    blank = data.I.Blank;
                    break;
                case "o":
                    blank = data.O.Blank;
                    break;
                case "u":
                    blank = data.U.Blank;
                    break;
            }
            return blank;
        }

        /// <summary>
        /// Same lookup as GetPart1Blank, returning the vowel's Target, or "" when the vowel is not
        /// a lowercase a, e, i, o or u.
        /// </summary>
        public string GetPart1Target(SilabasPicaPicaDatasetData data, string vowel)
        {
            var target = "";
            switch (vowel)
            {
                case "a":
                    target = data.A.Target;
                    break;
                case "e":
                    target = data.E.Target;
                    break;
                case "i":
                    target = data.I.Target;
                    break;
                case "o":
                    target = data.O.Target;
                    break;
                case "u":
                    target = data.U.Target;
                    break;
            }
            return target;
        }

        /// <summary>
        /// Same vowel switch, returning the Syllable field.
        /// </summary>
        public string GetPart1Syllable(SilabasPicaPicaDatasetData data, string vowel)
        {
            var syllable = "";
            switch (vowel)
            {
                case "a":
                    syllable = data.A.Syllable;
                    break;
                case "e":
                    syllable = data.E.Syllable;
                    break;
                case "i":
                    syllable = data.I.Syllable;
                    break;
                case "o":
                    syllable = data.O.Syllable;
                    break;
                case "u":
                    syllable = data.U.Syllable;
                    break;
            }
            return syllable;
        }

        /// <summary>
        /// Same vowel switch, returning the Distractor1 field.
        /// </summary>
        public string GetPart1Distractor1(SilabasPicaPicaDatasetData data, string vowel)
        {
            var distractor1 = "";
            switch (vowel)
            {
                case "a":
                    distractor1 = data.A.Distractor1;
                    break;
                case "e":
                    distractor1 = data.E.Distractor1;
                    break;
                case "i":
                    distractor1 = data.I.Distractor1;
                    break;
                case "o":
                    distractor1 = data.O.Distractor1;
                    break;
                case "u":
                    distractor1 = data.U.Distractor1;
                    break;
            }
            return distractor1;
        }

        /// <summary>
        /// Same vowel switch, returning the Distractor2 field.
        /// </summary>
        public string GetPart1Distractor2(SilabasPicaPicaDatasetData data, string vowel)
        {
            var distractor2 = "";
            switch (vowel)
            {
                case "a":
                    distractor2 = data.A.Distractor2;
                    break;
                case "e":
                    distractor2 = data.E.Distractor2;
                    break;
                case "i":
                    distractor2 = data.I.Distractor2;
                    break;
                case "o":
                    distractor2 = data.O.Distractor2;
                    break;
                case "u":
                    distractor2 = data.U.Distractor2;
                    break;
            }
            return distractor2;
        }

        /// <summary>
        /// Indexes the Part2 list directly, so an index outside 0 to Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string GetPart2Blank(SilabasPicaPicaDatasetData data, int index)
        {
            return data.Part2[index].Blank;
        }

        /// <summary>
        /// Same indexing as GetPart2Blank, returning the entry's Target.
        /// </summary>
        public string GetPart2Target(SilabasPicaPicaDatasetData data, int index)
        {
            return data.Part2[index].Target;
        }

        /// <summary>
        /// Same indexing as GetPart2Blank, returning the entry's Vowel string.
        /// </summary>
        public string GetPart2Vowel(SilabasPicaPicaDatasetData data, int index)
        {
            return data.Part2[index].Vowel;
        }

        /// <summary>
        /// Fixed positions for indices 0 to 9. Any other index falls through and returns
        /// Point.Origin.
        /// </summary>
        public Point GetPepperLocation(int index) {
            Point location = Point.Origin;
            switch (index) {
                case 0 :
                    location = new Point(5, 93);
                    break;
                case 1 :
                    location = new Point(173, 63);
                    break;
                case 2 :
                    location = new Point(565, 47);
                    break;
                case 3 :
                    location = new Point(722, 84);
                    break;
                case 4 :
                    location = new Point(78, 215);
                    break;
                case 5 :
                    location = new Point(160, 290);
                    break;
                case 6 :
                    location = new Point(563, 303);
                    break;
                case 7 :
                    location = new Point(655, 214);
                    break;
                case 8 :
                    location = new Point(25, 408);
                    break;
                case 9 :
                    location = new Point(718, 395);
                    break;
            }
            return location;
        }

        /// <summary>
        /// Names for indices 0 to 5, going from dark green to red; any other index returns "".
        /// </summary>
        public string GetAssessmentPepperName(int index) {
            string name = "";
            switch (index) {
                case 0 :
                    name = "darkgreen_chili";
                    break;
                case 1 :
                    name = "lightgreen_chili";
                    break;
                case 2 :
                    name = "yellow_chili";
                    break;
                case 3 :
                    name = "orange_chili";
                    break;
                case 4 :
                    name = "orangered_chili";
                    break;
                case 5 :
                    name = "red_chili";
                    break;
            }
            return name;
        }

        /// <summary>
        /// Positions for indices 0 to 5 share Y 403 and step X by 55 or 56, from 151 to 429. Any
        /// other index returns Point.Origin.
        /// </summary>
        public Point GetAssessmentPepperLocation(int index)
        {
            Point location = Point.Origin;
            switch (index)
            {
                case 0:
                    location = new Point(151, 403);
                    break;
                case 1:
                    location = new Point(207, 403);
                    break;
                case 2:
                    location = new Point(262, 403);
                    break;
                case 3:
                    location = new Point(318, 403);
                    break;
                case 4:
                    location = new Point(373, 403);
                    break;
                case 5:
                    location = new Point(429, 403);
                    break;
            }
            return location;
        }

        /// <summary>
        /// Zero correct gives "no_chili_anim", and n from 1 to 6 gives GetAssessmentPepperName(n -
        /// 1) plus "_anim". For example, 3 gives "yellow_chili_anim". Counts outside 0 to 6 return
        /// "".
        /// </summary>
        public string GetRewardAnimation(int numberCorrect)
        {
            string animName = "";
            switch (numberCorrect)
            {
                case 0:
                    animName = "no_chili_anim";
                    break;
                case 1:
                    animName = "darkgreen_chili_anim";
                    break;
                case 2:
                    animName = "lightgreen_chili_anim";
                    break;
                case 3:
                    animName = "yellow_chili_anim";
                    break;
                case 4:
                    animName = "orange_chili_anim";
                    break;
                case 5:
                    animName = "orangered_chili_anim";
                    break;
                case 6:
                    animName = "red_chili_anim";
                    break;
            }
            return animName;
        }
    }
}
