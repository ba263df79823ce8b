/*
 * Turns one dataset's JSON, held by an IDynamicDataProvider, into the TextExpertDatasetData record
 * that TextExpertData builds its pages from. The dataset is looked up by number, and its
 * TextbookNonlistData object and TextbookListData array are converted to dictionaries. Each field
 * is then copied across, with empty strings turned into null and numbers passed through
 * System.Convert.
 */
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.TextExpert
{
    public class TextExpertDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public TextExpertDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the other constructor first so the field is set before LoadJson runs.
        /// GetDatasetData then reads the JSON loaded here.
        /// </summary>
        public TextExpertDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
        :this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public TextExpertDatasetData GetDatasetData(int datasetNum)
        {
            var datasetJson = _dynamicDataProvider.GetDatasetJson(datasetNum);
            var nonlistDictionary = _dynamicDataProvider.ToDictionary(datasetJson["TextbookNonlistData"]);
            var listArray = _dynamicDataProvider.ToArrayOfDictionaries(datasetJson["TextbookListData"]);

            // Numeric fields go through System.Convert, so a value given as a numeric string such
            // as "12" still converts. ToList keeps the entries in array order, which
            // TextExpertData relies on when it reads them by index and Count.
            return new TextExpertDatasetData
            {
                Dataset = System.Convert.ToInt16(datasetJson["Dataset"]),
                TextbookNonlistData = new TextExpertNonlistData
                {
                    Title = ReplaceEmpty((string)nonlistDictionary["Title"]),
                    ToCCorrectPageNumber = System.Convert.ToInt32(nonlistDictionary["ToCCorrectPageNumber"]),
                    SectionTitle = ReplaceEmpty((string)nonlistDictionary["SectionTitle"]),
                    SectionText = ReplaceEmpty((string)nonlistDictionary["SectionText"]),
                    CorrectHeading = ReplaceEmpty((string)nonlistDictionary["CorrectHeading"]),
                    CorrectGlossaryWord = ReplaceEmpty((string)nonlistDictionary["CorrectGlossaryWord"]),
                    SidebarText = ReplaceEmpty((string)nonlistDictionary["SidebarText"])
                },
                TextbookListData = listArray.Select(listDictionary => new TextExpertListData
                {
                    ToCSectionTitle = ReplaceEmpty((string)listDictionary["ToCSectionTitle"]),
                    ToCPageNumber = System.Convert.ToInt32(listDictionary["ToCPageNumber"]),
                    Heading = ReplaceEmpty((string)listDictionary["Heading"]),
                    HeadingText = ReplaceEmpty((string)listDictionary["HeadingText"]),
                    LeftVisualAidText = ReplaceEmpty((string)listDictionary["LeftVisualAidText"]),
                    RightVisualAidText = ReplaceEmpty((string)listDictionary["RightVisualAidText"]),
                    GlossaryWord = ReplaceEmpty((string)listDictionary["GlossaryWord"]),
                    GlossaryWordText = ReplaceEmpty((string)listDictionary["GlossaryWordText"]),
                }).ToList()
            };
        }

        /// <summary>
        /// Null and "" both become null, and any other string, including whitespace only, is
        /// returned unchanged. TextExpertData's null checks therefore treat an empty heading or
        /// glossary word as absent.
        /// </summary>
        private string ReplaceEmpty(string text)
        {
            return !string.IsNullOrEmpty(text) ? text : null;
        }
    }
}
