/*
 * Builds a VocrabIslandData for one dataset from JSON held by an injected dynamic data provider.
 * GetDatasetData reads the dataset number, then walks each question's items and routes each item's
 * Text into a fresh WordInfo by its numeric QuestionItemType, or by its Description for type 4.
 * Two helpers split multi-value Text into lists. The JSON constructor loads data into the provider
 * before any lookup, while the single-argument constructor expects the provider to be filled
 * already.
 */
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.VocrabIsland
{
    public class VocrabIslandDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;
        public VocrabIslandDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the other constructor first so the provider is stored before LoadJson is
        /// called on it; later GetDatasetData calls then read this JSON.
        /// </summary>
        public VocrabIslandDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public VocrabIslandData GetDatasetData(int datasetNumber)
        {
            var data = _dynamicDataProvider.GetDatasetJson(datasetNumber);
            //Dataset Number
            int repeatedLevel = System.Convert.ToInt32(data["Dataset"]);
           VocrabIslandData mVocrabData = new VocrabIslandData
            {
                Dataset = repeatedLevel
            };

            //QuestionInfo
            var dataquestions = _dynamicDataProvider.ToArrayOfDictionaries(data["QuestionInfos"]);
           VocrabIslandData.WordInfo wordinfo;
            // When QuestionInfos yields null, the result carries only the Dataset number and an
            // unchanged QuestionData.
            if (dataquestions != null)
            {
                foreach (var questions in dataquestions)
                {
                    // Each question gets its own WordInfo so values never leak between questions;
                    // single-value fields keep the last matching item, while types 3, 5 and 6
                    // accumulate.
                    wordinfo = new VocrabIslandData.WordInfo();
                    var dataquestionItems = _dynamicDataProvider.ToArrayOfDictionaries(questions["QuestionItems"]);
                    foreach (var questionItems in dataquestionItems)
                   
                    {
                        //QuestionItemType
                        var itemType = questionItems["QuestionItemType"];

                        int type = System.Convert.ToInt32(itemType);
                        // Unlisted type codes fall through the switch and are ignored without
                        // error.
                        switch (type)
                        {
                            case 7:
                              wordinfo.DatasetName =  questionItems["Text"] as string;
                                break;
                            case 1:
                                wordinfo.TargetWord = questionItems["Text"] as string;
                                break;
                            case 2:
                                wordinfo.CorrectDefinition = questionItems["Text"] as string;
                                break;
                            case 3:
                                // Each type 3 item adds one distractor, so three such items give
                                // three entries in item order.
                                wordinfo.Distractors.Add(questionItems["Text"] as string);
                                break;
                            case 4:
                                // Descriptions must match exactly, including case; any other
                                // description is ignored.
                                switch (questionItems["Description"] as string)
                                {
                                    case "Part of Speech":
                                        wordinfo.PartOfSpeech = questionItems["Text"] as string;
                                        break;
                                    case "Sentence":
                                        wordinfo.Sentence = questionItems["Text"] as string;
                                        break;
                                    case "Clickable Word in Sentence":
                                        wordinfo.WordInSentence = questionItems["Text"] as string;
                                        break;
                                    case "Illustration Type":
                                        wordinfo.IllustrationType = questionItems["Text"] as string;
                                        break;

                                }
                                break;
                            case 5:
                                    var altwords = questionItems["Text"] as string;
                                // One Text can hold several forms, one per line, for example
                                // "run\r\nran\n\nrunning" becomes run, ran and running.
                                var formattedhint = formatAltWords(altwords);
                                foreach (var word in formattedhint)
                                {
                                    wordinfo.AltWordForms.Add(word);
                                }
                                break;
                            case 6:
                                    var skillname = questionItems["Text"] as string;
                                    var formattedskillname = formatSkillNames(skillname);
                                    foreach (var word in formattedskillname)
                                    {
                                        wordinfo.SkillNames.Add(word);
                                    }
                                    break;
                        }

                    }
                    // Added only after every item of the question is processed, so the stored
                    // WordInfo is complete.
                    mVocrabData.QuestionData.Add(wordinfo);
                }


            }
            return mVocrabData;
        }


        /// <summary>
        /// Splits on semicolons and drops empty pieces, so "Context;;Roots" gives Context and
        /// Roots; spaces are kept, so "A; B" gives "A" and " B".
        /// </summary>
        List<string> formatSkillNames(string altwords)
        {
            string[] sentencewords = altwords.Split(new string[] { ";" },
                                      System.StringSplitOptions.RemoveEmptyEntries);
            List<string> formattedwords = new List<string>();
            foreach (var sentencee in sentencewords)
            {
                formattedwords.Add(sentencee);
            }
            return formattedwords;
        }

        List<string> formatAltWords(string altwords)
        {
            // Both newline styles are separators and empty pieces are dropped, so blank lines and
            // trailing newlines add no entries.
            string[] sentencewords = altwords.Split(new string[] { "\n", "\r\n" },
                                      System.StringSplitOptions.RemoveEmptyEntries);
            List<string> formattedwords = new List<string>();
            foreach (var sentencee in sentencewords)
            {
                formattedwords.Add(sentencee);
            }
            return formattedwords;
        }

    }
}
