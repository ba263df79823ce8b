/*
 * Builds a ProblemSolutionData for one dataset from JSON held by an IDynamicDataProvider.
 * GetDatasetData fetches the dataset's dictionary, reads its Dataset number, and then walks each
 * entry of QuestionInfos. For each entry it fills three new passages from that entry's
 * QuestionItems, routing each item by its Description to the passage's title, caption, text,
 * problem or solutions. It then stores the passages on the result and calls AddDistractors.
 */
using System.Collections.Generic;
using Imagine.Interface.Framework;
using QuaviTix.DynamicDataPOCOs.English;

namespace Imagine.Activities.WhatsTheProblem
{
    public class WhatsTheProblemDataProvider
    {
        /// <summary>
        /// Shared by both constructors and GetDatasetData; every read of dataset JSON goes through
        /// it.
        /// </summary>
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public WhatsTheProblemDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// The chained constructor runs first and assigns _dynamicDataProvider, so LoadJson is
        /// called on the stored provider. Use this overload when the JSON has not already been
        /// loaded.
        /// </summary>
        public WhatsTheProblemDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// The JSON must already be loaded into the provider, either through the json constructor
        /// or beforehand. The dataset number is handed to GetDatasetJson as is.
        /// </summary>
        public ProblemSolutionData GetDatasetData(int dataset)
        {
            var datasetJson = _dynamicDataProvider.GetDatasetJson(dataset);
            // The Dataset value is converted rather than cast, so a numeric value of another type,
            // or a numeric string, still yields an int.
            var thisData = new ProblemSolutionData { Dataset = System.Convert.ToInt32(datasetJson["Dataset"]) };

            var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(datasetJson["QuestionInfos"]);
            // With no QuestionInfos, the result carries only its Dataset number, and
            // AddDistractors is not called.
            if (questionInfos == null) return thisData;

            foreach (var qi in questionInfos)
            {
                var items = _dynamicDataProvider.ToArrayOfDictionaries(qi["QuestionItems"]);
                // Passage1 through Passage3 descriptions map to indexes 0 through 2. These three
                // passages are created anew for each question info.
                var thePassages = new List<ProblemSolutionData.Passage>
                                      {
                                          new ProblemSolutionData.Passage(),
                                          new ProblemSolutionData.Passage(),
                                          new ProblemSolutionData.Passage()
                                      };

                foreach (var item in items)
                {
                    // Items whose Description matches no case are skipped. Text is read with as
                    // string, so a non-string value is stored as null. A repeated Title, Caption,
                    // Text or Problem item overwrites the earlier one.
                    switch (item["Description"] as string)
                    {
                        case "Passage1Title":
                            thePassages[0].Title = item["Text"] as string;
                            break;
                        case "Passage1Caption":
                            thePassages[0].ImageCaption = item["Text"] as string;
                            break;
                        case "Passage1Text":
                            thePassages[0].FullText = item["Text"] as string;
                            break;
                        // SimplifiedProblem is copied from the problem text and is not simplified
                        // here.
                        case "Passage1Problem":
                            thePassages[0].Problem = item["Text"] as string;
                            thePassages[0].SimplifiedProblem = thePassages[0].Problem;
                            break;
                        // Each solution item is appended in item order. Its simplified entry is
                        // keyed by the solution just added.
                        case "Passage1Solution":
                            thePassages[0].Solutions.Add(item["Text"] as string);
                            thePassages[0].SimplifiedSolutions.Add(thePassages[0].Solutions[thePassages[0].Solutions.Count - 1], item["Text"] as string);
                            break;

                        case "Passage2Title":
                            thePassages[1].Title = item["Text"] as string;
                            break;
                        case "Passage2Caption":
                            thePassages[1].ImageCaption = item["Text"] as string;
                            break;
                        case "Passage2Text":
                            thePassages[1].FullText = item["Text"] as string;
                            break;
                        case "Passage2Problem":
                            thePassages[1].Problem = item["Text"] as string;
                            thePassages[1].SimplifiedProblem = thePassages[1].Problem;
                            break;
                        case "Passage2Solution":
                            thePassages[1].Solutions.Add(item["Text"] as string);
                            thePassages[1].SimplifiedSolutions.Add(thePassages[1].Solutions[thePassages[1].Solutions.Count - 1], item["Text"] as string);
                            break;

                        case "Passage3Title":
                            thePassages[2].Title = item["Text"] as string;
                            break;
                        case "Passage3Caption":
                            thePassages[2].ImageCaption = item["Text"] as string;
                            break;
                        case "Passage3Text":
                            thePassages[2].FullText = item["Text"] as string;
                            break;
                        case "Passage3Problem":
                            thePassages[2].Problem = item["Text"] as string;
                            thePassages[2].SimplifiedProblem = thePassages[2].Problem;
                            break;
                        case "Passage3Solution":
                            thePassages[2].Solutions.Add(item["Text"] as string);
                            thePassages[2].SimplifiedSolutions.Add(thePassages[2].Solutions[thePassages[2].Solutions.Count - 1], item["Text"] as string);
                            break;
                    }
                }

                // Passages is reassigned for every question info. After the loop it holds the
                // passages of the last entry, and AddDistractors runs once per entry.
                thisData.Passages = thePassages;
                thisData.AddDistractors();
            }

            return thisData;
        }
    }
}
