/*
 * Turns one dataset of loaded JSON into a typed object holding the dataset number and a list of
 * word entries. The second constructor loads the JSON into the provider before any lookup.
 * GetDatasetData walks each question's items and copies each item's "Text" into the word field
 * named by its "Description".
 */
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.PalabrasCompuestasIntroduccion
{
  public class PalabrasCompuestasIntroduccionDataProvider
  {
    private readonly IDynamicDataProvider _dynamicDataProvider;

    public PalabrasCompuestasIntroduccionDataProvider(IDynamicDataProvider dynamicDataProvider)
    {
      _dynamicDataProvider = dynamicDataProvider;
    }

    public PalabrasCompuestasIntroduccionDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
      : this(dynamicDataProvider)
    {
      // Loading here lets GetDatasetData be called right after construction.
      _dynamicDataProvider.LoadJson(json);
    }
    public PalabrasCompuestasIntroduccionDatasetData GetDatasetData(int dataset)
    {
      // Grab the json object as a dictionary, we'll pull the values we need out of it
      var ds = _dynamicDataProvider.GetDatasetJson(dataset);

      // Convert.ToInt32 accepts either a number or a numeric string, so "3" becomes 3.
      var datasetNum = System.Convert.ToInt32(ds["Dataset"]);

      var datasetData = new PalabrasCompuestasIntroduccionDatasetData
      {
        DatasetNum = datasetNum,
        WordData = new List<PalabrasCompuestasIntroduccionWordData>()
      };

      // Increment through each Question array
      var questions = _dynamicDataProvider.ToArrayOfDictionaries(ds["QuestionInfos"]);
      if (questions != null)
      {
        foreach (var question in questions)
        {
          // for every QuestionInfo chunk we should have a row of data
          var wordData = new PalabrasCompuestasIntroduccionWordData();

          // Increment through each field of the question
          var qItems = _dynamicDataProvider.ToArrayOfDictionaries(question["QuestionItems"]);
          // A question with no item list adds no entry. A question with items always adds one,
          // even if no description matched, which leaves its fields null.
          if (qItems != null)
          {
            foreach (var qItem in qItems)
            {
              var description = qItem["Description"];
              // Unlisted descriptions are skipped, and a repeated description overwrites the
              // earlier text. The "as string" cast yields null for non-string text.
              switch (description.ToString())
              {
                case "Skill Name 1":
                  wordData.SkillNameParts = qItem["Text"] as string;
                  break;
                case "Skill Name 2":
                  wordData.SkillNameMeaning = qItem["Text"] as string;
                  break;
                case "Target Word":
                  wordData.TargetWord = qItem["Text"] as string;
                  break;
                case "First Word Part":
                  wordData.FirstWordPart = qItem["Text"] as string;
                  break;
                case "Second Word Part":
                  wordData.SecondWordPart = qItem["Text"] as string;
                  break;
              }
            }
            datasetData.WordData.Add(wordData);
          }
        }
      }

      // If the questions are missing, the result still carries the dataset number with an empty
      // list.
      return datasetData;

    }
  }
}
