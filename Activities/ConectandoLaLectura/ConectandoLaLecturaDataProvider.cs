/*
 * Turns one dataset's JSON into typed dataset, question and option objects, and answers
 * per-dataset presentation questions from fixed tables. The JSON is fetched through the injected
 * dynamic-data provider, which holds all loaded data, so the provider must be loaded before
 * GetDatasetData is called. The constructor taking a JSON string does that loading itself. The
 * constructor taking only a provider expects it to be loaded already. GetNumPages and
 * PlayPageAudio list the same fifteen dataset numbers: each of them has its own page count and
 * page audio, and every other dataset gets 5 pages and no page audio.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.ConectandoLaLectura
{
    public class ConectandoLaLecturaDataProvider
    {
        /// <summary>
        /// The only state; every read goes through this provider, so all instances sharing it see
        /// the same loaded JSON.
        /// </summary>
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public ConectandoLaLecturaDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }


        public ConectandoLaLecturaDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            // Runs after the chained constructor has stored the provider, so the load goes into
            // the same provider that GetDatasetData reads.
            _dynamicDataProvider.LoadJson(json);
        }


        /// <summary>
        /// Reads the fixed keys DatasetNum, QuestionType and Questions, then QuestionText,
        /// SkillName, QuestionAudio and Options under each question, and OptionText and OptionAudio
        /// under each option. Questions and options keep their JSON order.
        /// </summary>
        public ConectandoLaLecturaDatasetData GetDatasetData(int dataset)
        {
            var jsonData = _dynamicDataProvider.GetDatasetJson(dataset);
            var datasetData = new ConectandoLaLecturaDatasetData
                              {
                                  DatasetNum = System.Convert.ToInt32(jsonData["DatasetNum"]),
                                  QuestionType = (string) jsonData["QuestionType"],
                                  Questions = new List<ConectandoLaLecturaQuestionData>()
                              };
            // Each array element comes back as a dictionary, so nested values are read by key just
            // like the top level.
            var questions = _dynamicDataProvider.ToArrayOfDictionaries(jsonData["Questions"]).ToList();
            foreach (var q in questions)
            {
                var currentQuestionData = new ConectandoLaLecturaQuestionData
                                          {
                                              QuestionText = (string) q["QuestionText"],
                                              SkillName = (string) q["SkillName"],
                                              QuestionAudio = (string) q["QuestionAudio"],
                                              Options = new List<ConectandoLaLecturaOptionData>()
                                          };
                var options = _dynamicDataProvider.ToArrayOfDictionaries(q["Options"]).ToList();
                foreach (var r in options)
                {
                    var currentOptionData = new ConectandoLaLecturaOptionData
                                            {
                                                OptionText = (string) r["OptionText"],
                                                OptionAudio = (string) r["OptionAudio"]
                                            };
                    currentQuestionData.Options.Add(currentOptionData);
                }
                datasetData.Questions.Add(currentQuestionData);
            }
            return datasetData;
        }


        /// <summary>
        /// Returns false only for the listed dataset/question pairs, compared as passed in. For
        /// example, dataset 29 with question 2 or higher gives false, dataset 29 question 1 gives
        /// true, and any unlisted dataset gives true.
        /// </summary>
        public bool RepeatTargetWord(int dataset, int questionNum)
        {
            if ((dataset == 27) && (questionNum == 3)) return false;
            if ((dataset == 28) && (questionNum == 3)) return false;
            if ((dataset == 29) && (questionNum > 1)) return false;
            if ((dataset == 30) && (questionNum == 3)) return false;
            if ((dataset == 31) && (questionNum > 1)) return false;
            if ((dataset == 77) && (questionNum == 3)) return false;
            if ((dataset == 78) && (questionNum == 3)) return false;
            return true;
        }


        public int GetNumPages(int datasetNum)
        {
            // Datasets not listed fall to default. For example, dataset 11 gives 17 pages and
            // dataset 6 gives 5.
            switch (datasetNum)
            {
                case 1:
                    return 11;
                case 2:
                    return 10;
                case 3:
                    return 9;
                case 4:
                    return 9;
                case 5:
                    return 15;
                case 8:
                    return 11;
                case 11:
                    return 17;
                case 14:
                    return 11;
                case 18:
                    return 14;
                case 23:
                    return 11;
                case 28:
                    return 8;
                case 33:
                    return 11;
                case 36:
                    return 11;
                case 41:
                    return 7;
                case 44:
                    return 7;
                default:
                    return 5;
            }
        }


        public bool PlayPageAudio(int datasetNum)
        {
            // These cases must stay the same as the explicit cases in GetNumPages. A dataset added
            // to one switch and not the other would get page audio with the default page count, or
            // the reverse.
            switch (datasetNum)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 8:
                case 11:
                case 14:
                case 18:
                case 23:
                case 28:
                case 33:
                case 36:
                case 41:
                case 44:
                    return true;
                default:
                    return false;
            }
        }
    }
}
