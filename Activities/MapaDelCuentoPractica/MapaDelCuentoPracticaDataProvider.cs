/*
 * Builds the option lists for a story-map practice activity, one list for each story part:
 * character, setting, problem, plot, solution and central message. GetDatasetData reads one
 * dataset through the injected dynamic data provider and walks each question's items. From the
 * item fields it fills option objects, and the question's box type decides which of the six lists
 * receives them. GetScratchDatasetData ignores the provider and returns fixed lists chosen only by
 * the dataset number. The JSON constructor loads data into the provider while the object is built;
 * the other constructor leaves loading to whoever supplies the provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.MapaDelCuentoPractica
{
    public class MapaDelCuentoPracticaDataProvider
    {
        /// <summary>
        /// Source of all dataset JSON; GetDatasetData queries it and the JSON constructor loads it.
        /// </summary>
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public MapaDelCuentoPracticaDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the one-argument constructor first, so the field is set before LoadJson is
        /// called on it.
        /// </summary>
        public MapaDelCuentoPracticaDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// Returns a dataset whose DatasetNum is read from the JSON "Dataset" field, not taken from
        /// the argument, so the two can differ.
        /// </summary>
        public MapaDelCuentoPracticaDatasetData GetDatasetData(int dataset)
        {
            var datasetJson = _dynamicDataProvider.GetDatasetJson(dataset);

            // Every list starts empty, so a story part with no matching question still comes back
            // as an empty list rather than null.
            var datasetData = new MapaDelCuentoPracticaDatasetData
            {
                DatasetNum = Convert.ToInt32(datasetJson["Dataset"]),
                PersonajeOptions = new List<MapaDelCuentoPracticaOptionData>(),
                EscenarioOptions = new List<MapaDelCuentoPracticaOptionData>(),
                ProblemaOptions = new List<MapaDelCuentoPracticaOptionData>(),
                TramaOptions = new List<MapaDelCuentoPracticaOptionData>(),
                SolucionOptions = new List<MapaDelCuentoPracticaOptionData>(),
                MoralejaOptions = new List<MapaDelCuentoPracticaOptionData>()
            };

            // A null QuestionInfos value leaves all six lists empty.
            var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(datasetJson["QuestionInfos"]);

            if (questionInfos != null)
            {
                foreach (var question in questionInfos)
                {
                    // Each question gets its own list plus one pending option. The pending option
                    // is filled field by field and added to the list when its text arrives, then
                    // replaced by a fresh object.
                    var options = new List<MapaDelCuentoPracticaOptionData>();
                    var option = new MapaDelCuentoPracticaOptionData();

                    var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(question["QuestionItems"]);

                    // Stays empty until a Box Type item is seen; while it is empty, the box-type
                    // switch below matches nothing.
                    var questionType = "";

                    if (questionItems != null)
                        foreach (var questionItem in questionItems)
                        {
                            // Description says which field the item's Text fills, and items with
                            // any other description are skipped. Because of "as string", a field
                            // stays null when Text is not a string.
                            switch (questionItem["Description"].ToString())
                            {
                                case "Box Type":
                                    questionType = questionItem["Text"] as string;
                                    break;
                                // With fewer than four items, the skill name becomes an option of
                                // its own. With four or more it stays on the pending option and
                                // joins the next Target or Distractor text. Example: Box Type,
                                // Skill Name, Target Text, Distractor 1, Distractor 2 is five
                                // items, so the list ends with three options, the first holding
                                // both the skill name and the target text. Box Type, Skill Name,
                                // Target Text is three items and gives two options: one with only
                                // a skill name, one with only text.
                                case "Skill Name":
                                    option.SkillName = questionItem["Text"] as string;
                                    if (questionItems.Count() < 4)
                                    {
                                        options.Add(option);
                                        option = new MapaDelCuentoPracticaOptionData();
                                    }
                                    break;
                                // Target and distractor items each complete the pending option.
                                // The list keeps the items' order, and nothing here records which
                                // entry was the target.
                                case "Target Text":
                                    option.OptionText = questionItem["Text"] as string;
                                    options.Add(option);
                                    option = new MapaDelCuentoPracticaOptionData();
                                    break;
                                case "Distractor 1 Text":
                                case "Distractor 2 Text":
                                    option.OptionText = questionItem["Text"] as string;
                                    options.Add(option);
                                    option = new MapaDelCuentoPracticaOptionData();
                                    break;
                            }

                            // Runs after every item, not once per question. Each pass assigns the
                            // same list object, so options added after the Box Type item still
                            // reach the dataset. If Box Type comes last, the single assignment
                            // happens on that final pass with the list already complete. A later
                            // question with the same box type replaces the earlier question's list
                            // instead of appending to it.
                            switch (questionType)
                            {
                                case "Character":
                                    datasetData.PersonajeOptions = options;
                                    break;
                                case "Setting":
                                    datasetData.EscenarioOptions = options;
                                    break;
                                case "Problem":
                                    datasetData.ProblemaOptions = options;
                                    break;
                                case "Plot":
                                    datasetData.TramaOptions = options;
                                    break;
                                case "Solution":
                                    datasetData.SolucionOptions = options;
                                    break;
                                case "Central Message":
                                    datasetData.MoralejaOptions = options;
                                    break;
                            }
                        }
                }
            }

            // Any item fields set on the pending option after its last add are dropped here.
            return datasetData;
        }

        /// <summary>
        /// Builds fixed placeholder lists without reading the provider. Every list has three
        /// entries except the plot list, which has nine; the dataset number only decides which
        /// entries carry text.
        /// </summary>
        public MapaDelCuentoPracticaDatasetData GetScratchDatasetData(int dataset)
        {
            var scratchPersonajeOptions = new List<MapaDelCuentoPracticaOptionData>();
            var scratchEscenarioOptions = new List<MapaDelCuentoPracticaOptionData>();
            var scratchProblemaOptions = new List<MapaDelCuentoPracticaOptionData>();
            var scratchTramaOptions = new List<MapaDelCuentoPracticaOptionData>();
            var scratchSolucionOptions = new List<MapaDelCuentoPracticaOptionData>();
            var scratchMoralejaOptions = new List<MapaDelCuentoPracticaOptionData>();

            #region Add Blank Spots

            // Dataset 1 gets blank text in every slot. Any other number, including 0 or a
            // negative, gets prefilled story text for character, setting, problem and solution.
            if (dataset == 1)
            {
                var blank1 = new MapaDelCuentoPracticaOptionData { OptionText = "" };
                var blank2 = new MapaDelCuentoPracticaOptionData { OptionText = "" };
                var blank3 = new MapaDelCuentoPracticaOptionData { OptionText = "" };
                scratchPersonajeOptions.Add(blank1);
                scratchPersonajeOptions.Add(blank2);
                scratchPersonajeOptions.Add(blank3);

                var blank4 = new MapaDelCuentoPracticaOptionData { OptionText = "" };
                var blank5 = new MapaDelCuentoPracticaOptionData { OptionText = "" };
                var blank6 = new MapaDelCuentoPracticaOptionData { OptionText = "" };
            
                scratchEscenarioOptions.Add(blank4);
                scratchEscenarioOptions.Add(blank5);
                scratchEscenarioOptions.Add(blank6);

                var blank7 = new MapaDelCuentoPracticaOptionData { OptionText = "" };
                var blank8 = new MapaDelCuentoPracticaOptionData { OptionText = "" };
                var blank9 = new MapaDelCuentoPracticaOptionData { OptionText = "" };

                scratchProblemaOptions.Add(blank7);
                scratchProblemaOptions.Add(blank8);
                scratchProblemaOptions.Add(blank9);

                var blank10 = new MapaDelCuentoPracticaOptionData { OptionText = "" };
                var blank11 = new MapaDelCuentoPracticaOptionData { OptionText = "" };
                var blank12 = new MapaDelCuentoPracticaOptionData { OptionText = "" };

                scratchTramaOptions.Add(blank10);
                scratchTramaOptions.Add(blank11);
                scratchTramaOptions.Add(blank12);

                // The variables are reassigned to new objects, so each of the nine plot slots is a
                // distinct instance. Adding one instance three times would make those slots share
                // any state set on it.
                blank10 = new MapaDelCuentoPracticaOptionData { OptionText = "" };
                blank11 = new MapaDelCuentoPracticaOptionData { OptionText = "" };
                blank12 = new MapaDelCuentoPracticaOptionData { OptionText = "" };

                scratchTramaOptions.Add(blank10);
                scratchTramaOptions.Add(blank11);
                scratchTramaOptions.Add(blank12);

                blank10 = new MapaDelCuentoPracticaOptionData { OptionText = "" };
                blank11 = new MapaDelCuentoPracticaOptionData { OptionText = "" };
                blank12 = new MapaDelCuentoPracticaOptionData { OptionText = "" };

                scratchTramaOptions.Add(blank10);
                scratchTramaOptions.Add(blank11);
                scratchTramaOptions.Add(blank12);
                
                var blank13 = new MapaDelCuentoPracticaOptionData { OptionText = "" };
                var blank14 = new MapaDelCuentoPracticaOptionData { OptionText = "" };
                var blank15 = new MapaDelCuentoPracticaOptionData { OptionText = "" };

                scratchSolucionOptions.Add(blank13);
                scratchSolucionOptions.Add(blank14);
                scratchSolucionOptions.Add(blank15);
            }
            else
            {
                var blank1 = new MapaDelCuentoPracticaOptionData {OptionText = "The Little Red Hen and her friends"};
                var blank2 = new MapaDelCuentoPracticaOptionData {OptionText = "The Ugly Duckling"};
                var blank3 = new MapaDelCuentoPracticaOptionData {OptionText = "Chicken Little"};
                scratchPersonajeOptions.Add(blank1);
                scratchPersonajeOptions.Add(blank2);
                scratchPersonajeOptions.Add(blank3);

                var blank4 = new MapaDelCuentoPracticaOptionData {OptionText = "The Little Red Hen’s house"};
                var blank5 = new MapaDelCuentoPracticaOptionData {OptionText = "The beach"};
                var blank6 = new MapaDelCuentoPracticaOptionData {OptionText = "A forest"};
                scratchEscenarioOptions.Add(blank4);
                scratchEscenarioOptions.Add(blank5);
                scratchEscenarioOptions.Add(blank6);

                var blank7 = new MapaDelCuentoPracticaOptionData {OptionText = "The Little Red Hen’s friends wouldn’t help her."};
                var blank8 = new MapaDelCuentoPracticaOptionData {OptionText = "The Little Red Hen wouldn’t play with her friends."};
                var blank9 = new MapaDelCuentoPracticaOptionData {OptionText = "The Little Red Hen was too tired to work."};
                scratchProblemaOptions.Add(blank7);
                scratchProblemaOptions.Add(blank8);
                scratchProblemaOptions.Add(blank9);

                // The plot slots are blank for every dataset number.
                var blank10 = new MapaDelCuentoPracticaOptionData { OptionText = ""};
                var blank11 = new MapaDelCuentoPracticaOptionData {OptionText = ""};
                var blank12 = new MapaDelCuentoPracticaOptionData { OptionText = ""};
                scratchTramaOptions.Add(blank10);
                scratchTramaOptions.Add(blank11);
                scratchTramaOptions.Add(blank12);

                blank10 = new MapaDelCuentoPracticaOptionData {OptionText = ""};
                blank11 = new MapaDelCuentoPracticaOptionData { OptionText = "" };
                blank12 = new MapaDelCuentoPracticaOptionData { OptionText = "" };
                scratchTramaOptions.Add(blank10);
                scratchTramaOptions.Add(blank11);
                scratchTramaOptions.Add(blank12);

                blank10 = new MapaDelCuentoPracticaOptionData { OptionText = "" };
                blank11 = new MapaDelCuentoPracticaOptionData { OptionText = ""};
                blank12 = new MapaDelCuentoPracticaOptionData { OptionText = "" };
                scratchTramaOptions.Add(blank10);
                scratchTramaOptions.Add(blank11);
                scratchTramaOptions.Add(blank12);

                var blank13 = new MapaDelCuentoPracticaOptionData {OptionText = "The Little Red Hen didn’t share her bread, and her friends decided they would help next time."};
                var blank14 = new MapaDelCuentoPracticaOptionData {OptionText = "The Little Red Hen shared her bread, even though her friends didn’t help."};
                var blank15 = new MapaDelCuentoPracticaOptionData {OptionText = "The friends helped the Little Red Hen bake the bread and eat it."};
                scratchSolucionOptions.Add(blank13);
                scratchSolucionOptions.Add(blank14);
                scratchSolucionOptions.Add(blank15);
            }

            // Checked apart from the branch above: only dataset 3 gets central-message text.
            // Dataset 2 therefore has story text in four parts but a blank central message, and
            // dataset 1 is blank throughout.
            if (dataset == 3)
            {
                var blank16 = new MapaDelCuentoPracticaOptionData {OptionText = "You should work hard and help your friends."};
                var blank17 = new MapaDelCuentoPracticaOptionData {OptionText = "You should play with your friends."};
                var blank18 = new MapaDelCuentoPracticaOptionData {OptionText = "You should buy your own bread."};
                scratchMoralejaOptions.Add(blank16);
                scratchMoralejaOptions.Add(blank17);
                scratchMoralejaOptions.Add(blank18);
            }
            else
            {
                var blank16 = new MapaDelCuentoPracticaOptionData {OptionText = ""};
                var blank17 = new MapaDelCuentoPracticaOptionData {OptionText = ""};
                var blank18 = new MapaDelCuentoPracticaOptionData {OptionText = ""};
                scratchMoralejaOptions.Add(blank16);
                scratchMoralejaOptions.Add(blank17);
                scratchMoralejaOptions.Add(blank18);
            }

            #endregion
            
            // DatasetNum echoes the argument here, unlike GetDatasetData, which reads it from the
            // JSON.
            var datasetData = new MapaDelCuentoPracticaDatasetData
            {
                DatasetNum = dataset,
                PersonajeOptions = scratchPersonajeOptions,
                EscenarioOptions = scratchEscenarioOptions,
                ProblemaOptions = scratchProblemaOptions,
                TramaOptions = scratchTramaOptions,
                SolucionOptions = scratchSolucionOptions,
                MoralejaOptions = scratchMoralejaOptions
            };

            return datasetData;
        }
    }
}
