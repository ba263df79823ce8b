/*
 * Builds a typed dataset for one dataset number from JSON reached through an injected dynamic data
 * provider. GetDatasetData reads the dataset number, then walks each QuestionInfos entry and fills
 * one object-data record from its QuestionItems, choosing the target property by each item's
 * Description text and parsing numbers and background-object strings along the way. When the JSON
 * constructor is used, the provider is loaded before any lookup, so later calls read that JSON. A
 * separate static lookup returns fixed graphic coordinates for a few dataset numbers.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Framework;
using QuaviTix;
using Imagine.Activities.WordAlert;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Activities.FrasesDeLugarPractica
{
    public class FrasesDeLugarPracticaDataProvider
    {
        /// <summary>
        /// The provider is the only state kept here; every lookup in GetDatasetData goes through
        /// it, so it must already hold the data before that method is called.
        /// </summary>
        private readonly IDynamicDataProvider _dynamicDataProvider = null;

        public FrasesDeLugarPracticaDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chaining to the other constructor assigns the field first, which LoadJson needs; a null
        /// provider throws a NullReferenceException at this point.
        /// </summary>
        public FrasesDeLugarPracticaDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// The dataset JSON must contain the keys "Dataset" and "QuestionInfos", or the dictionary
        /// indexer throws KeyNotFoundException. If QuestionInfos converts to null, the result still
        /// has DatasetNum set and an empty ObjectDataList.
        /// </summary>
        public FrasesDeLugarPracticaDatasetData GetDatasetData(int dataset)
        {
            Dictionary<string, object> jsonData = _dynamicDataProvider.GetDatasetJson(dataset);

            // Convert.ToInt32 accepts a boxed number or a numeric string, and turns a null value
            // into 0.
            int datasetNum = Convert.ToInt32(jsonData["Dataset"]); //used for debugging and html level report display
            FrasesDeLugarPracticaDatasetData datasetData = new FrasesDeLugarPracticaDatasetData()
                { DatasetNum = datasetNum, ObjectDataList = new List<FrasesDeLugarPracticaObjectData>() };

            Dictionary<string, object>[] items = _dynamicDataProvider.ToArrayOfDictionaries(jsonData["QuestionInfos"]);

            if (items != null)
            {
                foreach (Dictionary<string, object> objectData in items)
                {
                    FrasesDeLugarPracticaObjectData frasesObjectData = new FrasesDeLugarPracticaObjectData();

                    // Every question entry needs a "QuestionItems" key. A question whose item
                    // array comes back null never reaches the Add below, so it is dropped from the
                    // list rather than added empty.
                    Dictionary<string, object>[] itemInfos = _dynamicDataProvider.ToArrayOfDictionaries(objectData["QuestionItems"]);

                    if (itemInfos != null)
                    {
                        foreach (Dictionary<string, object> itemInfo in itemInfos)
                        {
                            // Each item's Description must be non-null or ToString throws.
                            // Descriptions not listed fall through the switch and are ignored. If
                            // a description appears twice in one question, the later item
                            // overwrites the earlier value.
                            switch (itemInfo["Description"].ToString())
                            {
                                case ("Skill Name"):
                                    frasesObjectData.SkillName = (itemInfo["Text"] as string);
                                    break;
                                case ("Target Item"):
                                    // The name is given an icon prefix, so a Text of "chair"
                                    // becomes "fdl2_icon_chair". If Text is null or not a string,
                                    // the result is the prefix alone.
                                    string fileName = itemInfo["Text"] as string;
                                    fileName = "fdl2_icon_" + fileName;
                                    frasesObjectData.TargetItem = fileName;
                                    break;
                                case ("Target Hotspot Graphic"):
                                    frasesObjectData.TargetHotspotGraphic = (itemInfo["Text"] as string);
                                   break;
                                case ("Target X"):
                                    // All coordinate and Z fields share this rule: a null Text
                                    // becomes 0, and a non-numeric string throws FormatException
                                    // and aborts the whole dataset.
                                    frasesObjectData.TargetLocationX = Convert.ToInt32(itemInfo["Text"]);
                                    break;
                                case ("Target Y"):
                                    frasesObjectData.TargetLocationY = Convert.ToInt32(itemInfo["Text"]);
                                    break;

                                case ("Target Audio"):
                                    frasesObjectData.TargetHotspotAudio = (itemInfo["Text"] as string);
                                    break;
                                case ("Target Z"):
                                    frasesObjectData.TargetHotspotGraphicZIndex = Convert.ToInt32(itemInfo["Text"]);
                                    break;
                                // The Text is a comma-separated list of name/Z pairs. For example,
                                // "lamp/3,rug/1" yields two objects: lamp with Zindex 3 and rug
                                // with Zindex 1. A null or empty Text leaves BackgroundObjects
                                // untouched.
                                case ("Background Object Data"): //convert these into Background Objects and poppulate
                                    string backgroundObjects = (itemInfo["Text"] as string);

                                    if (backgroundObjects != null && backgroundObjects != "")
                                    {
                                        List<BackgroundObject> backObjects = new List<BackgroundObject>();

                                        backgroundObjects = backgroundObjects.RemoveSpaces();
                                        // A trailing comma yields an empty set. Any set without a
                                        // slash makes nameAndZ[1] throw IndexOutOfRangeException,
                                        // and a non-numeric Z throws FormatException.
                                        string[] sets = backgroundObjects.Split(',');
                                        foreach (string set in sets)
                                        {
                                            string[] nameAndZ = set.Split('/');
                                            BackgroundObject backObject = new BackgroundObject
                                            {
                                                Name = nameAndZ[0],
                                                Zindex = Convert.ToInt32(nameAndZ[1])
                                            };

                                            backObjects.Add(backObject);
                                        }

                                        frasesObjectData.BackgroundObjects = backObjects;
                                    }
                                    break;

                                // There are three distractor slots, each with Graphic, Audio, X, Y
                                // and Z items. The digit in the description picks the property
                                // with the same number, so "Distractor2 X" only ever sets
                                // DistractorLocationX2.
                                case ("Distractor1 Graphic"):
                                    frasesObjectData.DistractorGraphic1 = (itemInfo["Text"] as string);
                                    break;
                                case ("Distractor1 Audio"):
                                    frasesObjectData.DistractorAudio1 = (itemInfo["Text"] as string);
                                    break;
                                case ("Distractor1 X"):
                                    frasesObjectData.DistractorLocationX1 = Convert.ToInt32(itemInfo["Text"]);
                                    break;
                                case ("Distractor1 Y"):
                                    frasesObjectData.DistractorLocationY1 = Convert.ToInt32(itemInfo["Text"]);
                                    break;
                                case ("Distractor1 Z"):
                                    frasesObjectData.DistractorGraphicZIndex1 = Convert.ToInt32(itemInfo["Text"]);
                                    break;
                                case ("Distractor2 Graphic"):
                                    frasesObjectData.DistractorGraphic2 = (itemInfo["Text"] as string);
                                    break;
                                case ("Distractor2 Audio"):
                                    frasesObjectData.DistractorAudio2 = (itemInfo["Text"] as string);
                                    break;
                                case ("Distractor2 X"):
                                    frasesObjectData.DistractorLocationX2 = Convert.ToInt32(itemInfo["Text"]);
                                    break;
                                case ("Distractor2 Y"):
        
                                    frasesObjectData.DistractorLocationY2 = Convert.ToInt32(itemInfo["Text"]);
                                    break;
                                case ("Distractor2 Z"):
                                    frasesObjectData.DistractorGraphicZIndex2 = Convert.ToInt32(itemInfo["Text"]);
                                    break;
                                case ("Distractor3 Graphic"):
                                    frasesObjectData.DistractorGraphic3 = (itemInfo["Text"] as string);
                                    break;
                                case ("Distractor3 Audio"):
                                    frasesObjectData.DistractorAudio3 = (itemInfo["Text"] as string);
                                    break;
                                case ("Distractor3 X"):
                                    frasesObjectData.DistractorLocationX3 = Convert.ToInt32(itemInfo["Text"]);
                                    break;
                                case ("Distractor3 Y"):
                                    frasesObjectData.DistractorLocationY3 = Convert.ToInt32(itemInfo["Text"]);
                                    break;
                                case ("Distractor3 Z"):
                                    frasesObjectData.DistractorGraphicZIndex3 = Convert.ToInt32(itemInfo["Text"]);
                                    break;
                            }
                        }

                        // A record is added only after all of its items have been applied, so
                        // ObjectDataList keeps the same order as QuestionInfos.
                        datasetData.ObjectDataList.Add(frasesObjectData);
                    }
                }
            }
            // The returned object is newly built on each call, so two calls for the same dataset
            // give separate lists.
            return datasetData;
        }
        //Dataset specific data that doesn't fit a realistic pattern so hard coded. Ugly
        public static Point SpecialCaseGraphicLocations(int dataset)
        {
            // Point.Origin is what any dataset other than 5 through 8 gets back.
            Point pt = Point.Origin;

            // The lookup is by exact dataset number. For example, dataset 6 returns (675, 404) and
            // dataset 9 falls through to the origin.
            switch (dataset)
            {
                case 5:
                    pt = new Point(280, 388);
                    break;
                case 6:
                   pt = new Point(675, 404);
                    break;
                case 7:
                    pt = new Point(638, 414);
                    break;
                case 8:
                    pt = new Point(130, 427);
                    break;
            }

            return pt;
        }
    }
}
