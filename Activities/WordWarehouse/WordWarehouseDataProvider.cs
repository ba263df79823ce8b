/*
 * Builds Word Warehouse question sets from JSON held by an injected dynamic data provider. The
 * JSON constructor loads data into that provider first. GetDatasetData then fetches one dataset,
 * turns its "Questions" entry into dictionaries and copies each entry into a question object.
 */
using System;
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.WordWarehouse
{
      public class WordWarehouseDataProvider
      {
              private readonly IDynamicDataProvider _dynamicDataProvider;

              public WordWarehouseDataProvider(IDynamicDataProvider dynamicDataProvider)
              {
                    _dynamicDataProvider = dynamicDataProvider;

              }

              /// <summary>
              /// Chains to the other constructor so the field is set before LoadJson uses it.
              /// </summary>
              public WordWarehouseDataProvider(string json, IDynamicDataProvider dynamicDataProvider):this(dynamicDataProvider)
              {
                    _dynamicDataProvider.LoadJson(json);
              }

              public WordWarehouseDatasetData GetDatasetData(int dataset)
              {
                    var questions = _dynamicDataProvider.GetDatasetJson(dataset);
                    var result = new WordWarehouseDatasetData{DatasetNumber = dataset, Questions = new List<WordWarehouseQuestionData>()};

                    var jsonQuestions = _dynamicDataProvider.ToArrayOfDictionaries(questions["Questions"]);

                    AddQuestionsToList(result.Questions, jsonQuestions);

                    return result;
              }

              private void AddQuestionsToList(List<WordWarehouseQuestionData> questionList, Dictionary<string, object>[] jsonObjects)
              {
                    foreach(var jsonObject in jsonObjects)
                    {
                          // A missing key throws here, while a null or non-string value becomes
                          // null through "as", so that entry is skipped.
                          string targetText = jsonObject["TargetText"] as string;

                          if(targetText == null)
                          {
                                continue;
                          }

                          // Convert.ToInt32 turns a null WordNumber into 0, and each definition is
                          // null when its value is absent or not a string.
                          questionList.Add(new WordWarehouseQuestionData{
                             WordNumber = Convert.ToInt32(jsonObject["WordNumber"]),
                             TargetText = targetText,
                             TargetDefinition = jsonObject["TargetDefinition"] as string,
                             Distractor1Definition = jsonObject["Distractor1Definition"] as string,
                             Distractor2Definition = jsonObject["Distractor2Definition"] as string
                          });
                    }
              }
      }
}
