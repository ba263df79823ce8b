/*
 * Converts one numbered dataset, read as JSON through an IDynamicDataProvider, into a
 * TextExplorerDatasetData record that TextExplorerData consumes. GetDatasetData copies the
 * dataset's non-list fields into a TextExplorerNonlistData and maps each list entry to a
 * TextExplorerListData. Every text field passes through ReplaceEmpty, so consumers see null
 * instead of an empty string.
 */
using System;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.TextExplorer
{
  public class TextExplorerDataProvider
  {
    private readonly IDynamicDataProvider _dynamicDataProvider;

    public TextExplorerDataProvider(IDynamicDataProvider dynamicDataProvider)
    {
      _dynamicDataProvider = dynamicDataProvider;
    }

    /// <summary>
    /// Chains to the other constructor so the provider field is set before LoadJson uses it. This
    /// overload loads the JSON before any GetDatasetData call.
    /// </summary>
    public TextExplorerDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
    {
      _dynamicDataProvider.LoadJson(json);
    }

    public TextExplorerDatasetData GetDatasetData(int datasetNum)
    {
      var datasetJson = _dynamicDataProvider.GetDatasetJson(datasetNum);
      var textbookNonlistData = _dynamicDataProvider.ToDictionary(datasetJson["TextbookNonlistData"]);
      var textbookListData = _dynamicDataProvider.ToArrayOfDictionaries(datasetJson["TextbookListData"]);

      // Text values are cast with (string), so a null value passes through but a non-string value
      // throws InvalidCastException. Dataset uses Convert.ToInt16, which throws OverflowException
      // above 32767. ToCPageNumber uses Convert.ToInt32, which turns a null value into 0. ToList
      // converts every item immediately, so any such failure is raised inside this call.
      var textExplorerDatasetData = new TextExplorerDatasetData
                                {
                                  Dataset = Convert.ToInt16(datasetJson["Dataset"]),
                                  TextbookNonlistData = new TextExplorerNonlistData
                                                          {
                                                            Title = ReplaceEmpty((string)textbookNonlistData["Title"]),
                                                            SectionTitle = ReplaceEmpty((string)textbookNonlistData["SectionTitle"]),
                                                            SectionText = ReplaceEmpty((string)textbookNonlistData["SectionText"]),
                                                            IndexText = ReplaceEmpty((string)textbookNonlistData["IndexText"]),
                                                            SidebarText = ReplaceEmpty((string)textbookNonlistData["SidebarText"])
                                                          },
                                  TextbookListData = textbookListData.Select(listDictionary => new TextExplorerListData()
                                                                                                {
                                                                                                  ToCSectionTitle = ReplaceEmpty((string)listDictionary["ToCSectionTitle"]),
                                                                                                  ToCPageNumber = Convert.ToInt32(listDictionary["ToCPageNumber"]),
                                                                                                  Heading = ReplaceEmpty((string)listDictionary["Heading"]),
                                                                                                  HeadingText = ReplaceEmpty((string)listDictionary["HeadingText"]),
                                                                                                  LeftVisualAidText = ReplaceEmpty((string)listDictionary["LeftVisualAidText"]),
                                                                                                  RightVisualAidText = ReplaceEmpty((string)listDictionary["RightVisualAidText"]),
                                                                                                  GlossaryWord = ReplaceEmpty((string)listDictionary["GlossaryWord"]),
                                                                                                  GlossaryWordText = ReplaceEmpty((string)listDictionary["GlossaryWordText"]),
                                                                                                })
                                                        .ToList()
                                };

      return textExplorerDatasetData;
    }

    /// <summary>
    /// Turns empty text into null; for example, "" becomes null while "Moon" is returned unchanged.
    /// This lets TextExplorerData check only for null when deciding whether an item has a heading,
    /// heading text or glossary word.
    /// </summary>
    private string ReplaceEmpty(string text)
    {
      return string.IsNullOrEmpty(text) ? null : text;
    }
  }
}
