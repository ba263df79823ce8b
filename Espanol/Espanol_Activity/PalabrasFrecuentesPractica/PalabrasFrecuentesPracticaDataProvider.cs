/*
 * Reads Blaster word data from a JSON dataset held by the dynamic data provider: each question in
 * a dataset yields one target word plus the distractors tagged for the requested difficulty. The
 * constructor that takes JSON text loads it into the provider first, so later GetData calls read
 * from it. A second method returns a fixed four-word list, with one distractor per word for each
 * difficulty, without reading any dataset.
 */
using System.Collections.Generic;
using Imagine.Activities.Blaster;
using Imagine.Interface.Framework;

namespace Imagine.Espanol.Espanol_Activity.PalabrasFrecuentesPractica
{
    class PalabrasFrecuentesPracticaDataProvider : BlasterDataProvider
    {
        /// <summary>
        /// Kept alongside the base class's copy so GetData can read datasets and convert arrays
        /// directly.
        /// </summary>
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public PalabrasFrecuentesPracticaDataProvider(IDynamicDataProvider dynamicDataProvider)
            : base(dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public PalabrasFrecuentesPracticaDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : base(json, dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
            // Loads the JSON into the provider after the base constructor has also been given it.
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// Walks dataset["QuestionInfos"] and then each info's "QuestionItems", switching on each
        /// item's "Description". "Target Word" sets Word, while each "&lt;Difficulty&gt;
        /// DistractorsN" item is added only when its difficulty matches, giving at most three
        /// distractors per word. Example: Medium keeps only the three "Medium Distractors" texts.
        /// Descriptions that match no case are ignored.
        /// </summary>
        public override List<WordAndDistractors> GetData(int dataSetNum, WordDifficultyType difficulty)
        {
            var dataset = _dynamicDataProvider.GetDatasetJson(dataSetNum);
            var wordDistractorList = new List<WordAndDistractors>();
            // A null result skips the loop, and the method returns an empty list.
            var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(dataset["QuestionInfos"]);
            if (questionInfos != null)
            {
                foreach (var questionInfo in questionInfos)
                {
                    var wordAndDistractors = new WordAndDistractors {Distractors = new List<string>()};
                    var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);
                    // A question whose items come back null is left out entirely. Otherwise the
                    // question is added even without a "Target Word" item, and its Word stays
                    // null.
                    if (questionItems != null)
                    {
                        foreach (var questionItem in questionItems)
                        {
                            var description = questionItem["Description"];
                            switch (description.ToString())
                            {
                                case "Target Word":
                                    // `as string` yields null when the stored value is not a
                                    // string, rather than throwing.
                                    wordAndDistractors.Word = questionItem["Text"] as string;
                                    break;
                                case "Hard Distractors1":
                                    if (difficulty == WordDifficultyType.Hard)
                                        wordAndDistractors.Distractors.Add(questionItem["Text"] as string);
                                    break;
                                case "Hard Distractors2":
                                    if (difficulty == WordDifficultyType.Hard)
                                        wordAndDistractors.Distractors.Add(questionItem["Text"] as string);
                                    break;
                                case "Hard Distractors3":
                                    if (difficulty == WordDifficultyType.Hard)
                                        wordAndDistractors.Distractors.Add(questionItem["Text"] as string);
                                    break;
                                case "Medium Distractors1":
                                    if (difficulty == WordDifficultyType.Medium)
                                        wordAndDistractors.Distractors.Add(questionItem["Text"] as string);
                                    break;
                                case "Medium Distractors2":
                                    if (difficulty == WordDifficultyType.Medium)
                                        wordAndDistractors.Distractors.Add(questionItem["Text"] as string);
                                    break;
                                case "Medium Distractors3":
                                    if (difficulty == WordDifficultyType.Medium)
                                        wordAndDistractors.Distractors.Add(questionItem["Text"] as string);
                                    break;
                                case "Easy Distractors1":
                                    if (difficulty == WordDifficultyType.Easy)
                                        wordAndDistractors.Distractors.Add(questionItem["Text"] as string);
                                    break;
                                case "Easy Distractors2":
                                    if (difficulty == WordDifficultyType.Easy)
                                        wordAndDistractors.Distractors.Add(questionItem["Text"] as string);
                                    break;
                                case "Easy Distractors3":
                                    if (difficulty == WordDifficultyType.Easy)
                                        wordAndDistractors.Distractors.Add(questionItem["Text"] as string);
                                    break;
                            }
                        }
                        wordDistractorList.Add(wordAndDistractors);
                    }
                }
            }
            return wordDistractorList;
        }

        /// <summary>
        /// Ignores dataSetNum and returns tengo, tres, gusta and y in that order, each with the one
        /// distractor chosen for the difficulty. A difficulty value outside the three cases leaves
        /// every distractor list empty. Example: Easy pairs tengo with y, tres with gusta, gusta
        /// with tres and y with tengo.
        /// </summary>
        public List<WordAndDistractors> GetScratchData(int dataSetNum, WordDifficultyType difficulty)
        {
            var wordDistractorList = new List<WordAndDistractors>();
            var wordAndDistractors = new WordAndDistractors();
            wordAndDistractors.Word = "tengo";
            wordAndDistractors.Distractors = new List<string>();
            switch (difficulty)
            {
                case WordDifficultyType.Easy:
                    wordAndDistractors.Distractors.Add("y");
                    break;

                case WordDifficultyType.Medium:
                    wordAndDistractors.Distractors.Add("tenía");
                    break;

                case WordDifficultyType.Hard:
                    wordAndDistractors.Distractors.Add("tenlo");
                    break;
            }
            wordDistractorList.Add(wordAndDistractors);

            wordAndDistractors = new WordAndDistractors();
            wordAndDistractors.Word = "tres";
            wordAndDistractors.Distractors = new List<string>();
            switch (difficulty)
            {
                case WordDifficultyType.Easy:
                    wordAndDistractors.Distractors.Add("gusta");
                    break;

                case WordDifficultyType.Medium:
                    wordAndDistractors.Distractors.Add("ten");
                    break;

                case WordDifficultyType.Hard:
                    wordAndDistractors.Distractors.Add("tren");
                    break;
            }
            wordDistractorList.Add(wordAndDistractors);

            wordAndDistractors = new WordAndDistractors();
            wordAndDistractors.Word = "gusta";
            wordAndDistractors.Distractors = new List<string>();
            switch (difficulty)
            {
                case WordDifficultyType.Easy:
                    wordAndDistractors.Distractors.Add("tres");
                    break;

                case WordDifficultyType.Medium:
                    wordAndDistractors.Distractors.Add("gusano");
                    break;

                case WordDifficultyType.Hard:
                    wordAndDistractors.Distractors.Add("justa");
                    break;
            }
            wordDistractorList.Add(wordAndDistractors);

            wordAndDistractors = new WordAndDistractors();
            wordAndDistractors.Word = "y";
            wordAndDistractors.Distractors = new List<string>();
            switch (difficulty)
            {
                case WordDifficultyType.Easy:
                    wordAndDistractors.Distractors.Add("tengo");
                    break;

                case WordDifficultyType.Medium:
                    wordAndDistractors.Distractors.Add("mi");
                    break;

                case WordDifficultyType.Hard:
                    wordAndDistractors.Distractors.Add("yi");
                    break;
            }
            wordDistractorList.Add(wordAndDistractors);
            return wordDistractorList;
        }
    }
}
