/*
 * Builds MegaMazels word data for a data set from the dynamic JSON. It reads each question group's
 * items by their Description and copies the Text into the target word, syllables or distractors.
 * While doing so it records which skill name belongs to each target word, and GetScoringString
 * later answers from that record, so GetWordsForDataSet must run first. A second method returns a
 * fixed list of four words that needs no dynamic data.
 */
using System.Collections.Generic;
using Imagine.Activities.MegaMazels;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.PreparacionParaLeerPractica
{
    public class PreparacionParaLeerPracticaDataProvider : MegaMazelsDataProvider
    {
        /// <summary>
        /// Kept alongside the base class so this class can read the dataset JSON directly.
        /// </summary>
        private readonly IDynamicDataProvider _dynamicDataProvider;
        /// <summary>
        /// Maps a target word to its skill name; rebuilt on every GetWordsForDataSet call and null
        /// before the first one.
        /// </summary>
        private IDictionary<string, string> _scoreStrings;

        public PreparacionParaLeerPracticaDataProvider(IDynamicDataProvider dynamicDataProvider)
            :base(dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public PreparacionParaLeerPracticaDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            :base(json, dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
            _dynamicDataProvider.LoadJson(json);
        }

        public override MegaMazelsData[] GetWordsForDataSet(int dataSetNum)
        {
            var dataSet = _dynamicDataProvider.GetDatasetJson(dataSetNum);
            var dataSets = new List<MegaMazelsData>();

            // A fresh map is made on each call, so only the words of the last data set read can be
            // scored.
            _scoreStrings = new Dictionary<string, string>();

            var controlGroupObject = dataSet["QuestionInfos"];
            var controlGroup = _dynamicDataProvider.ToArrayOfDictionaries(controlGroupObject);

            // A data set whose question infos convert to null yields an empty array; a group whose
            // QuestionItems is null is skipped, while a group with items but no matching
            // descriptions still adds an entry with unset fields.
            if(controlGroup != null)
            {
                foreach (var questionGroup in controlGroup)
                {
                    var megaMazelsData = new MegaMazelsData();
                    // Skill Name must come before Target Word within a group, because the map
                    // stores skillName as it stands when the target word is read, and otherwise
                    // stores this empty starting value.
                    var skillName = "";

                    var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(questionGroup["QuestionItems"]);
                    if(questionItems != null)
                    {
                        foreach (var questionItem in questionItems)
                        {
                            var key = questionItem["Description"];
                            switch (key.ToString())
                            {
                                case "Skill Name":
                                    skillName = (questionItem["Text"] as string);
                                    break;
                                case "Target Word":
                                    megaMazelsData.TargetWord = (questionItem["Text"] as string);
                                    // Syllables receive the same unsplit text as the target word,
                                    // unlike the hyphenated syllables of the fixed list below.
                                    megaMazelsData.Syllables = (questionItem["Text"] as string);
                                    // A target word that appears twice in one dataset keeps the skill
                                    // name of its last occurrence; a missing word is not recorded.
                                    if (megaMazelsData.TargetWord != null)
                                    {
                                        _scoreStrings[megaMazelsData.TargetWord] = skillName;
                                    }
                                    break;
                                case "Distractor1":
                                    megaMazelsData.Distractor1 = (questionItem["Text"] as string);
                                    break;
                                case "Distractor2":
                                    megaMazelsData.Distractor2 = (questionItem["Text"] as string);
                                    break;
                            }
                        }
                        dataSets.Add(megaMazelsData);
                    }
                }
            }

            return dataSets.ToArray();
        }

        /// <summary>
        /// This a stopgap method, in place to get us a word list for the new modules until we can get
        /// a server-drive solution for the dynamic data files
        /// </summary>
        /// <param name="dataSetNum"></param>
        /// <returns></returns>
        public MegaMazelsData[] GetScratchWordsForDataSet(int dataSetNum)
        {
            // Returns the same four words for every dataSetNum, each with hyphenated syllables and
            // two distractors.
            var wordGroup = new List<MegaMazelsData>();
            MegaMazelsData currentWord = new MegaMazelsData{TargetWord = "tengo", Syllables = "ten-go", Distractor1 = "tango", Distractor2 = "tiendo"};
            wordGroup.Add(currentWord);
            currentWord = new MegaMazelsData { TargetWord = "gusta", Syllables = "gus-ta", Distractor1 = "justa", Distractor2 = "gusano" };
            wordGroup.Add(currentWord);

            currentWord = new MegaMazelsData { TargetWord = "antenas", Syllables = "an-ten-as", Distractor1 = "andina", Distractor2 = "anchoa"};
            wordGroup.Add(currentWord);
            currentWord = new MegaMazelsData { TargetWord = "once", Syllables = "on-ce", Distractor1 = "onda", Distractor2 = "doce" };
            wordGroup.Add(currentWord);

            return wordGroup.ToArray();
        }

        public string GetScoringString(string skill)
        {
            // The argument is a target word: after a group with skill "X" and target "once" is
            // loaded, GetScoringString("once") returns "X", and an unknown word gives null.
            if (_scoreStrings.ContainsKey(skill))
            {
                return _scoreStrings[skill];
            }
            else
            {
                return null;
            }
        }
    }
}
