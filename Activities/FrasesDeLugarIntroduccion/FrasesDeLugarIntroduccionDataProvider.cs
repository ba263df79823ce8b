/*
 * Supplies the data for the FrasesDeLugarIntroduccion activity: a fixed table of named scene
 * objects with screen positions, and per-dataset question data read through an injected
 * dynamic-data provider. DistractorObjects is static and builds its result purely from its dataset
 * argument, never touching the provider. GetDatasetData reads the provider's JSON for one dataset
 * and turns each question's items into one FrasesDeLugarIntroduccionPreposition holding a phrase,
 * a preposition and X/Y coordinates. When constructed with a JSON string, the provider is loaded
 * before the constructor returns, so later dataset reads see that JSON.
 */
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.FrasesDeLugarIntroduccion
{
    public class FrasesDeLugarIntroduccionDataProvider
    {
        /// <summary>
        /// Set once by the constructors and the only source GetDatasetData reads from; the static
        /// DistractorObjects never uses it.
        /// </summary>
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public FrasesDeLugarIntroduccionDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }
        /// <summary>
        /// Chains to the single-argument constructor first, so the field is already assigned when
        /// LoadJson is called on it here.
        /// </summary>
        public FrasesDeLugarIntroduccionDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this (dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// Static and stateless, so callers can get the scene layout without a provider or any
        /// loaded JSON.
        /// </summary>
        public static List<DistractorObject> DistractorObjects(int dataset)
        {
            // Base set of 25 objects used by every dataset, each pairing a name string with a
            // fixed Location.
            var distractorObjects = new List<DistractorObject>
                {
                    new DistractorObject()
                        {
                            Distractor = "fdl_pencilbox_dkgreen",
                            Location = new Point(707, 315)
                        },
                    new DistractorObject()
                        {
                            Distractor = "fdl_crayonbox",
                            Location = new Point(551, 317)
                        },
                    new DistractorObject()
                        {
                            Distractor = "fdl_notepad",
                            Location = new Point(604, 299)
                        },
                    new DistractorObject()
                        { 
                            Distractor = "fdl_pen_floor",
                            Location = new Point(661, 493)
                        },
                    new DistractorObject()
                        {
                            Distractor = "fdl_pink_eraser",
                            Location = new Point(644, 334)
                        },
                    new DistractorObject()
                        {
                            Distractor = "fdl_ruler",
                            Location = new Point(333, 477)
                        },
                    new DistractorObject()
                        {
                            Distractor = "fdl_globe",
                            Location = new Point(650, 114)
                        },
                    new DistractorObject()
                        {
                            Distractor = "fdl_pencilcup_blue",
                            Location = new Point(686, 296)
                        },
                    new DistractorObject()
                        {
                            Distractor = "fdl_pencilbox_blue",
                            Location = new Point(281, 219)
                        },
                    new DistractorObject()
                        {
                            Distractor = "fdl_pencilcup_red",
                            Location = new Point(312, 219)
                        },
                    new DistractorObject()
                        {
                            Distractor = "fdl_whiteboard_eraser",
                            Location = new Point(146, 167)
                        },
                    new DistractorObject()
                        {
                            Distractor = "fdl_whiteboard_pen1",
                            Location = new Point(208, 177)
                        },
                    new DistractorObject()
                        {
                            Distractor = "fdl_whiteboard_pen2",
                            Location = new Point(337, 175)
                        },
                    new DistractorObject()
                        {
                            Distractor = "fdl_whiteboard_pen3",
                            Location = new Point(398, 175)
                        },
                    new DistractorObject()
                        {
                            Distractor = "fdl_bear",
                            Location = new Point(392, 344)
                        },
                    new DistractorObject()
                        { 
                            Distractor = "fdl_notepad_pen",
                            Location = new Point(210, 401)
                        },
                    new DistractorObject()
                        {
                            Distractor = "fdl_apple",
                            Location = new Point(257, 342)
                        },
                    new DistractorObject()
                        {
                            Distractor = "fdl_book_green",
                            Location = new Point(204, 243)
                        },
                    new DistractorObject()
                        {
                            Distractor = "fdl_pen_ondesk",
                            Location = new Point(546, 341)
                        },
                    new DistractorObject()
                        {
                            Distractor = "fdl_pencilbox_ltgreen",
                            Location = new Point(309, 245)
                        },
                    new DistractorObject()
                        {
                            Distractor = "fdl_pencilbox_red",
                            Location = new Point(668, 346)
                        },
                    new DistractorObject()
                        {
                            Distractor = "fdl_pencilcup_teacher",
                            Location = new Point(299, 323)
                        },
                    new DistractorObject()
                        {
                            Distractor = "fdl_stapler",
                            Location = new Point(321, 366)
                        }
                    ,
                    new DistractorObject()
                        {
                            Distractor = "fdl_binders",
                            Location = new Point(34, 251)
                        },
                    new DistractorObject()
                        {
                            Distractor = "fdl_book_red",
                            Location = new Point(249, 265)
                        }
                };

            // Dataset-specific extras are appended after the base set, and any dataset value other
            // than 1, 2 or 3 gets none. Traced totals: dataset 1 yields 25 + 3 + 3 = 31 objects,
            // dataset 2 yields 32, dataset 3 yields 30, and any other value yields 28.
            if (dataset == 1)
            {
                distractorObjects.Add(new DistractorObject() { Distractor = "fdl_cactus", Location = new Point(153, 306) });
                distractorObjects.Add(new DistractorObject() { Distractor = "fdl_plant_ds1and3", Location = new Point(10, 196) });
                distractorObjects.Add(new DistractorObject() { Distractor = "fdl_camera", Location = new Point(140, 355) });
            } else
                if(dataset == 2)
                {
                    // Dataset 2 repeats dataset 1's three extras at the same points and adds
                    // scissors.
                    distractorObjects.Add(new DistractorObject() { Distractor = "fdl_cactus", Location = new Point(153, 306) });
                    distractorObjects.Add(new DistractorObject() { Distractor = "fdl_plant_ds1and3", Location = new Point(10, 196) });
                    distractorObjects.Add(new DistractorObject() { Distractor = "fdl_camera", Location = new Point(140, 355) });
                    distractorObjects.Add(new DistractorObject() { Distractor = "fdl_scissors", Location = new Point(626, 365) });
                } else
                    if (dataset == 3)
                    {
                        // Dataset 3 has no cactus or camera; it uses fdl_plant_ds2 at its own
                        // point instead of fdl_plant_ds1and3, and shares the scissors point with
                        // dataset 2.
                        distractorObjects.Add(new DistractorObject() { Distractor = "fdl_plant_ds2", Location = new Point(134, 269) });
                        distractorObjects.Add(new DistractorObject() { Distractor = "fdl_scissors", Location = new Point(626, 365) });
                    }
            // Appended for every dataset, including values outside 1 to 3, so these three entries
            // always end the list in this order.
            distractorObjects.Add(new DistractorObject()
            {
                Distractor = "fdl_binders",
                Location = new Point(34, 251)
            });
            distractorObjects.Add(new DistractorObject()
            {
                Distractor = "fdl_computer",
                Location = new Point(10, 279)
            });
            distractorObjects.Add(new DistractorObject()
            {
                Distractor = "fdl_post_its",
                Location = new Point(54, 387)
            });

            // A new list is built on each call, so a caller can change the result without
            // affecting later calls.
            return distractorObjects;
        }

        /// <summary>
        /// Nested public type, so outside code names it through the enclosing class; it holds only
        /// a name and a Point with public setters and has no behaviour.
        /// </summary>
        public class DistractorObject //this is just for a wrapper class to make grouping distractor objects easier 
        {
            public string Distractor
            {
                get; set;
            }
            public Point Location
            {
                get; set;
            }
        }

        /// <summary>
        /// Builds one dataset's data from the provider's JSON; the stored dataset number comes from
        /// the JSON's Dataset field, not from the argument passed in.
        /// </summary>
        public FrasesDeLugarIntroduccionDatasetData GetDatasetData(int dataset)
        {
            // Dataset and QuestionInfos are read as keys at the top level of this object.
            var datasetJson = _dynamicDataProvider.GetDatasetJson(dataset);
            // Convert.ToInt32 accepts either a number or a numeric string here; a non-numeric
            // string throws FormatException.
            var datasetNum = System.Convert.ToInt32(datasetJson["Dataset"]);
            // CrayonPointsList starts empty so callers get a non-null list even when no questions
            // are read.
            var datasetData = new FrasesDeLugarIntroduccionDatasetData { DatasetNum = datasetNum, CrayonPointsList = new List<FrasesDeLugarIntroduccionPreposition>() };
            var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(datasetJson["QuestionInfos"]);
            // A null conversion of QuestionInfos leaves the list empty instead of failing.
            if (questionInfos != null)
            {
                foreach (var questionInfo in questionInfos)
                {
                    // One preposition object per question info; a field with no matching item
                    // keeps whatever value the type gives it on construction.
                    var prepositionClump = new FrasesDeLugarIntroduccionPreposition();
                    var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);
                    // A question info whose QuestionItems converts to null adds nothing, because
                    // the Add below sits inside this check.
                    if (questionItems != null)
                    {
                        foreach (var questionItem in questionItems)
                        {
                            // Items are matched on their Description text; descriptions not listed
                            // fall through the switch and are ignored, and when a description
                            // repeats, the later item's Text overwrites the earlier one.
                            switch (questionItem["Description"].ToString())
                            {
                                case "Prepositional Phrase":
                                    // The as cast gives null rather than throwing when Text is not
                                    // a string; the Preposition case below behaves the same way.
                                    prepositionClump.PrepositionalPhrase = questionItem["Text"] as string;
                                    break;
                                case "Preposition":
                                    prepositionClump.Preposition = questionItem["Text"] as string;
                                    break;
                                case "X":
                                    // Example: a Text of "350" gives X = 350; a null Text gives 0
                                    // under Convert.ToInt32's object overload, while non-numeric
                                    // text throws FormatException. Y below follows the same rules.
                                    prepositionClump.X = System.Convert.ToInt32(questionItem["Text"]);
                                    break;
                                case "Y":
                                    prepositionClump.Y = System.Convert.ToInt32(questionItem["Text"]);
                                    break;


                            }

                        }
                        // Added only after all of the question's items are read, so each entry
                        // carries the last value seen for each description.
                        datasetData.CrayonPointsList.Add(prepositionClump);
                    }
                }
            }

            // Returned even when no questions were read, with DatasetNum set and an empty
            // CrayonPointsList.
            return datasetData;
        }

       
    }
}
