/*
 * Builds word-level vocabulary data for a numbered dataset, either from a hardcoded four-word
 * sample or from JSON held by an injected dynamic data provider. GetDatasetData asks the provider
 * for one dataset's dictionary, then walks its QuestionInfos and each question's QuestionItems,
 * copying each item's Text onto the word property named by its Description label. The provider is
 * the shared state: the JSON constructor loads it before any lookup, while the single-argument
 * constructor leaves loading to whoever supplied it. UnderScoreSpecialCases is a separate table
 * that maps a few dataset and word pairs to a number and returns zero for every other pair.
 */
using System;
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Util;
using Imagine.Interface.Framework;

namespace Imagine.Activities.VocabularioDeLecturaIntroduccion
{
    public class VocabularioDeLecturaIntroduccionDataProvider
    {
        #region  Members

        /// <summary>
        /// The dynamic data provider
        /// </summary>
        readonly IDynamicDataProvider _dynamicDataProvider;
        #endregion
        public VocabularioDeLecturaIntroduccionDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }
        /// <summary>
        /// Chaining to the other constructor sets the field first, so LoadJson runs on the injected
        /// provider rather than on an unassigned field.
        /// </summary>
        public VocabularioDeLecturaIntroduccionDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }


#region  Public Methods

        /// <summary>
        /// Gets a fixed sample dataset
        /// </summary>
        public VocabularioDeLecturaIntroduccionDatasetData GetScratchDatasetData(int dataset)
        {
            // The dataset number is echoed back unchanged and the provider is never called, so
            // this works even when no JSON has been loaded.
            var data = new VocabularioDeLecturaIntroduccionDatasetData()
            {
                DatasetNum = dataset,
                WordData = new List<VocabularioDeLecturaIntroduccionWordData>()
            };
            VocabularioDeLecturaIntroduccionWordData wordData = new VocabularioDeLecturaIntroduccionWordData()
            {
                SkillName = "esp_readingvocab_once",
                TargetWord = "once",
                TargetWordAudio = "once",
                Definition = "Número que sigue después del diez.",
                Sentence = "A mí me encanta tener once hermanos. ",
                SentenceAudio = "once_def"
            };
            data.WordData.Add(wordData);              
            // The variable is reused, but each assignment creates a new object, so the four list
            // entries stay distinct and keep their insertion order.
            wordData = new VocabularioDeLecturaIntroduccionWordData()
            {
                SkillName = "esp_readingvocab_la_aleta",
                TargetWord = "la aleta",
                TargetWordAudio = "aleta",
                Definition = "Parte del cuerpo de un pez que le ayuda a nadar y moverse en el agua.",
                Sentence = "Yo no tengo aletas anchas y fuertes como mis hermanos.",
                SentenceAudio = ""
            };
            data.WordData.Add(wordData);   
            wordData = new VocabularioDeLecturaIntroduccionWordData()
            {
                SkillName = "esp_readingvocab_esconderse",
                TargetWord = "esconderse",
                TargetWordAudio = "esconderse",
                Definition = "Hacer que otras personas no te vean o no te encuentren.",
                Sentence = "Como soy pequeño, me puedo esconder en muchos lugares.",
                SentenceAudio = ""
            };
            data.WordData.Add(wordData);   
            wordData = new VocabularioDeLecturaIntroduccionWordData()
            {
                SkillName = "esp_readingvocab_el_ancla",
                TargetWord = "la ancla",
                TargetWordAudio = "ancla",
                Definition = "Cosa de metal pesada que se echa al fondo del mar para que un barco no se mueva.",
                Sentence = "Me escondo detrás de anclas viejas.",
                SentenceAudio = ""
            };
            data.WordData.Add(wordData);   
            return data;
        }
        public VocabularioDeLecturaIntroduccionDatasetData GetDatasetData(int dataset)
        {
            // The dictionary indexer is used for the "Dataset" and "QuestionInfos" keys, so a
            // missing key throws KeyNotFoundException instead of producing empty data.
            Dictionary<string, object> datasetJson = _dynamicDataProvider.GetDatasetJson(dataset);
            // DatasetNum comes from the JSON value, not from the argument, and Convert.ToInt32
            // accepts either a boxed number or a numeric string.
            int datasetInt = Convert.ToInt32(datasetJson["Dataset"]);
            VocabularioDeLecturaIntroduccionDatasetData data = new VocabularioDeLecturaIntroduccionDatasetData()
            {
                DatasetNum = datasetInt,
                WordData = new List<VocabularioDeLecturaIntroduccionWordData>()
            };

            Dictionary<string, object>[] questions = _dynamicDataProvider.ToArrayOfDictionaries(datasetJson["QuestionInfos"]);
            // When the questions cannot be turned into an array, the method returns the dataset
            // with an empty word list rather than failing.
            if (questions != null)
            {

                foreach (Dictionary<string, object> question in questions)
                {
                    // One word is added for every question, even if it has no items or none of its
                    // labels match, and in that case all of the word's properties keep their
                    // defaults.
                    var word = new VocabularioDeLecturaIntroduccionWordData();
                    var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(question["QuestionItems"]);
                    if (questionItems != null)
                    {
                        foreach (Dictionary<string, object> questionItem in questionItems)
                        {
                            object descriptionObj = questionItem["Description"];
                            // Labels must match exactly, including case and spacing, and unknown
                            // labels are skipped. If a label appears twice, the later item
                            // overwrites the earlier one, and a Text value that is not a string
                            // becomes null through the as cast.
                            switch (descriptionObj.ToString())
                            {
                                case "Skill Name":
                                    word.SkillName = questionItem["Text"] as string;
                                    break;
                                case "Target Word":
                                    word.TargetWord = questionItem["Text"] as string;
                                    break;
                                case "Target Word With Article":
                                    word.TargetWordWithArticle = questionItem["Text"] as string;
                                    break;
                                case "Target Word Audio":
                                    word.TargetWordAudio = questionItem["Text"] as string;
                                    break;
                                case "Auxiliary Verb":
                                    word.AuxiliaryVerb = questionItem["Text"] as string;
                                    break;
                                case "Definition":
                                    word.Definition = questionItem["Text"] as string;
                                    break;
                                case "Sentence":
                                    word.Sentence = questionItem["Text"] as string;
                                    break;
                                case "Sentence Audio":
                                    word.SentenceAudio = questionItem["Text"] as string;
                                    break;

                            }
                        }
                    }
                    data.WordData.Add(word);
                }
            }

            return data;
        }

        #endregion

        /// <summary>
        /// Each pair is checked in turn, and no pair appears twice, so the order of the checks
        /// never changes the result. For example, dataset 5 with word 3 returns 2, dataset 3 with
        /// word 1 returns 8, and dataset 7 with word 3 returns 9.
        /// </summary>
        public int UnderScoreSpecialCases(int dataset, int word)
        {
            if (dataset == 2 && word == 2)
            {
                return 2;
            }

            if (dataset == 3 && word == 1)
            {
                return 8;
            }
            if (dataset == 5 && word == 2)
            {
                return 2;
            }
            if (dataset == 5 && word == 3)
            {
                return 2;
            }
            if (dataset == 5 && word == 4)
            {
                return 2;
            }
            if (dataset == 6 && word == 2)
            {
                return 8;
            }
            if (dataset == 7 && word == 3)
            {
                return 9;
            }
            if (dataset == 6 && word == 1)
            {
                return 2;
            }
            if (dataset == 8 && word == 1)
            {
                return 2;
            }
            if (dataset == 11 && word == 4)
            {
                return 3;
            }
            // Every pair not listed above, including zero or negative arguments, falls through to
            // 0.
            return 0;
        }

    }
}
