/*
 * Reads one dataset from dynamic-data JSON and turns its question items into a
 * FluentReaderDataCollection. GetDatasetData walks QuestionInfos, then each info's QuestionItems,
 * and matches each item's Description to a field. GetDatasetDataDictionary flattens six of those
 * fields into a string-keyed dictionary. The JSON constructor loads the text into the provider
 * before any lookup, while the two-argument constructor loads nothing. Unknown descriptions,
 * unparsable numbers and incomplete datasets all throw.
 */
namespace Imagine.Activities.FluentReader
{
  using QuaviTix.DynamicDataPOCOs;
  using Imagine.Interface.Framework;
  using System;
  using System.Collections.Generic;

  public class FluentReaderDataProvider
  {
    private readonly IDynamicDataProvider _dynamicDataProvider;
    private readonly ILogger _logger;

    public FluentReaderDataProvider(IDynamicDataProvider dynamicDataProvider, ILogger logger)
    {
      this._dynamicDataProvider = dynamicDataProvider;
      this._logger = logger;
    }

    /// <summary>
    /// Chaining to the other constructor assigns both fields before LoadJson is called on
    /// _dynamicDataProvider.
    /// </summary>
    public FluentReaderDataProvider(string json, IDynamicDataProvider dynamicDataProvider, ILogger logger) : this(dynamicDataProvider, logger)
    {
      this._dynamicDataProvider.LoadJson(json);
    }

    /// <summary>
    /// Goes through GetDatasetData, so it throws in the same cases; FontSize is stored as a boxed
    /// int.
    /// </summary>
    public IDictionary<string, object> GetDatasetDataDictionary(int dataset)
    {
      var ret = new Dictionary<string, object>();

      var data = GetDatasetData(dataset);
      ret.Add("Dataset", data.DataSet);
      ret.Add("Author", data.AuthorName);
      ret.Add("Title", data.BookTitle);
      ret.Add("Passage", data.ReadingPassage);
      ret.Add("FontSize", data.FontSize);
      ret.Add("RecordingName", data.RecordingName);
      return ret;
    }

    public FluentReaderDataCollection GetDatasetData(int dataset)
    {
      var ds = _dynamicDataProvider.GetDatasetJson(dataset);
      // The collection and the error message use this converted value, not the dataset argument; a
      // string "12" or a number 12 both become 12.
      var intDs = Convert.ToInt32(ds["Dataset"]);
      var data = new FluentReaderDataCollection(intDs);

      var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(ds["QuestionInfos"]);
      // With no QuestionInfos the collection stays empty and is judged only by IsComplete.
      if (questionInfos != null)
      {
        foreach (var questionInfo in questionInfos)
        {
          var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);
          if (questionItems != null)
          {
            foreach (var questionItem in questionItems)
            {
              // Items whose trimmed text is empty are skipped before their Description is read, so
              // an unknown description with blank text does not throw.
              var text = questionItem["Text"].ToString().Trim();
              if (!String.IsNullOrEmpty(text))
              {
                // Matching is exact and case-sensitive, and a later item with the same description
                // overwrites an earlier one.
                switch (questionItem["Description"].ToString())
                {
                  case "Data Set Name":
                    data.DataSetName = text;
                    break;
                  case "Skill Name":
                    data.SkillName = text;
                    break;
                  case "Grade Level":
                    data.GradeLevel = text;
                    break;
                  case "Book Title":
                    data.BookTitle = text;
                    break;
                  case "Author Name":
                    data.AuthorName = text;
                    break;
                  case "Reading Passage":
                    data.ReadingPassage = text;
                    break;
                  case "Word Count":
                    // int.Parse throws a FormatException on text such as "250 words".
                    data.WordCount = int.Parse(text);
                    break;
                  case "Notes":
                    data.Notes = text;
                    break;
                  case "Font Size":
                    data.FontSize = int.Parse(text);
                    break;
                  case "Fluency Assessment":
                    // The "Fluency Assessment" item supplies the recording name.
                    data.RecordingName = text;
                    break;
                  default:
                    // A single unknown description rejects the whole dataset.
                    throw new ArgumentException(string.Format("Unacceptable description found in FluentReader JSON: [{0}]",
                      questionItem["Description"]));

                }
              }
            }
          }
        }
      }
      // A dataset is rejected whenever IsComplete returns false after all items are read.
      if (!data.IsComplete())
      {
        throw new ArgumentException(string.Format("Unacceptable data set found in FluentReader JSON (DS {0})", intDs));
      }

      return data;
    }
  }
}
