/*
 * Builds a TuneInData from the raw JSON dictionary for one dataset, turning each entry of
 * QuestionInfos into a QuestionData. Each question's items are read in order and routed by their
 * numeric QuestionItemType and, for some types, by their Description text into fields of that
 * QuestionData.
 */
using System;
using Imagine.Interface.Framework;
using QuaviTix.DynamicDataPOCOs.English;
namespace Imagine.Activities.TuneIn
{
  public class TuneInDataProvider
  {
    private readonly IDynamicDataProvider _dynamicDataProvider;

    public TuneInDataProvider(IDynamicDataProvider dynamicDataProvider)
    {
      _dynamicDataProvider = dynamicDataProvider;
    }

    /// <summary>
    /// Loads the JSON into the provider before any GetDatasetData call reads from it.
    /// </summary>
    public TuneInDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
    {
      _dynamicDataProvider.LoadJson(json);
    }

    public TuneInData GetDatasetData(int dataset)
    {
      var datasetV2 = _dynamicDataProvider.GetDatasetJson(dataset);
      var returnData = new TuneInData() { Dataset = Convert.ToInt32(datasetV2["Dataset"]) };

      var questionInfosV2 = _dynamicDataProvider.ToArrayOfDictionaries(datasetV2["QuestionInfos"]);
      // With no QuestionInfos the result carries only the dataset number and no questions.
      if(questionInfosV2==null)
        return returnData;

      foreach (var questionInfoV2 in questionInfosV2)
      {
        var questionDataV2 = new TuneInData.QuestionData();

        var questionItemsV2 = _dynamicDataProvider.ToArrayOfDictionaries(questionInfoV2["QuestionItems"]);
        foreach (var questionItemV2 in questionItemsV2)
        {
          var questionItemType = questionItemV2["QuestionItemType"];
          var type = Convert.ToInt32(questionItemType);
          // Type 0 is the question, 1 the correct answer, 3 distractors told apart by Description,
          // 4 and 5 metadata by Description, 6 and 7 skill and dataset names; any other type or
          // unmatched Description is ignored, and a later item of the same kind overwrites an
          // earlier one.
          switch (type)
          {
            case 0:
              // The as cast leaves the field null when Text is not a string.
              questionDataV2.Question = questionItemV2["Text"] as string;
              break;

            case 1:
              questionDataV2.CorrectAnswer = questionItemV2["Text"] as string;
              break;

            case 3:
              switch (questionItemV2["Description"] as string)
              {
                case "Distractor 1":
                  questionDataV2.Distractor1 = questionItemV2["Text"] as string;
                  break;
                case "Distractor 2":
                  questionDataV2.Distractor2 = questionItemV2["Text"] as string;
                  break;
                case "Distractor 3":
                  questionDataV2.Distractor3 = questionItemV2["Text"] as string;
                  break;
              }

              break;

            case 4://TextPart
            case 5://CorrectAnswerPart
              switch (questionItemV2["Description"] as string)
              {
                case "Grade Level":
                  // Convert.ToInt32 gives 0 for a null Text and throws on non-numeric text.
                  questionDataV2.Grade = Convert.ToInt32(questionItemV2["Text"]);
                  break;

                case "Question Word":
                  questionDataV2.QuestionWord = questionItemV2["Text"] as string;
                  break;

                case "Important Words":
                  questionDataV2.ImportantWords = questionItemV2["Text"] as string;
                  break;

                case "Question Type":
                  questionDataV2.QuestionType = questionItemV2["Text"] as string;
                  break;

                case "Feedback Filename":
                  // The Feedback Filename description fills FirstIncorrectFeedback.
                  questionDataV2.FirstIncorrectFeedback = questionItemV2["Text"] as string;
                  break;
              }

              break;

            case 6://Skill
              questionDataV2.SkillName = questionItemV2["Text"] as string;
              break;

            case 7://Dataset
              questionDataV2.DatasetName = questionItemV2["Text"] as string;
              break;
          }
        }

        // Questions are added in QuestionInfos order, one per entry even when none of its items
        // were recognised.
        returnData.QuestionDatas.Add(questionDataV2);
      }

      return returnData;
    }
  }
}
