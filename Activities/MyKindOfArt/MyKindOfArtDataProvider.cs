/*
 * Turns the JSON for one data set into typed title, story and story-detail objects. A provider
 * wraps an IDynamicDataProvider, optionally loading a JSON string into it first; GetDatasetData
 * then fetches the set's dictionary, splits its Titles, Stories and StoryDetails arrays, and fills
 * a fresh MyKindOfArtDatasetData through the three Add helpers.
 */
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.MyKindOfArt
{
    public class MyKindOfArtDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public MyKindOfArtDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Loads the JSON into the dynamic provider after the other constructor has stored it, so
        /// later GetDatasetData calls read from that content.
        /// </summary>
        public MyKindOfArtDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public MyKindOfArtDatasetData GetDatasetData(int dataset)
        {
            var datasetJsonDictionary = _dynamicDataProvider.GetDatasetJson(dataset);
            var datasetData = new MyKindOfArtDatasetData
            {
                DatasetNumber = dataset,
                Titles = new List<MyKindOfArtTitleData>(),
                Stories = new List<MyKindOfArtStoryData>()
            };

            // Indexing the dictionary directly means a set missing any of these three keys throws
            // KeyNotFoundException before any list is filled.
            var titleJsonObjects = _dynamicDataProvider.ToArrayOfDictionaries(datasetJsonDictionary["Titles"]);
            var storyJsonObjects = _dynamicDataProvider.ToArrayOfDictionaries(datasetJsonDictionary["Stories"]);
            var storyDetailsJsonObjects = _dynamicDataProvider.ToArrayOfDictionaries(datasetJsonDictionary["StoryDetails"]);

            AddTitlesToList(datasetData.Titles, titleJsonObjects);
            AddStoriesToList(datasetData.Stories, storyJsonObjects);
            AddStoryDetails(datasetData.StoryDetails, storyDetailsJsonObjects);

            return datasetData;
        }

        private void AddTitlesToList(List<MyKindOfArtTitleData> list, Dictionary<string, object>[] jsonObjects)
        {
            foreach (var titleItem in jsonObjects)
            {
                // Convert.ToInt32 throws on a value it cannot convert, while the as cast leaves
                // Title null for a non-string.
                var item = new MyKindOfArtTitleData
                {
                    TitleNumber = System.Convert.ToInt32(titleItem["TitleNumber"]),
                    Title = titleItem["Title"] as string
                };

                list.Add(item);
            }
        }

        private void AddStoriesToList(List<MyKindOfArtStoryData> list, Dictionary<string, object>[] jsonObjects)
        {
            foreach (var storyItem in jsonObjects)
            {
                var item = new MyKindOfArtStoryData
                {
                    StoryNumber = System.Convert.ToInt32(storyItem["StoryNumber"])
                };

                // Glossary entries are read in order; a missing key throws KeyNotFoundException,
                // and text fields that are not strings become null.
                var glossaryItems = (Dictionary<string, object>[])_dynamicDataProvider.ToArrayOfDictionaries(storyItem["GlossaryWords"]);

                foreach (var wordItem in glossaryItems)
                {
                    // "n/a" acts as an end marker: the loop stops at the first one and drops it
                    // and everything after it, so words "art", "n/a", "clay" yield only "art".
                    if ((string)wordItem["Word"] == "n/a")
                        break;

                    var word = new MyKindOfArtGlossaryData()
                    {
                        WordNumber = System.Convert.ToInt32(wordItem["WordNumber"]),
                        Word = wordItem["Word"] as string,
                        WordText = wordItem["WordText"] as string,
                        Definition = wordItem["Definition"] as string,
                        PartOfSpeech = wordItem["PartOfSpeech"] as string
                    };

                    item.GlossaryWords.Add(word);
                }

                var storyWords = _dynamicDataProvider.ToStringArray(storyItem["StoryText"]);
                foreach (var story in storyWords)
                {
                    // Same end marker for story text: "a", "b", "n/a" gives two StoryText entries,
                    // which must still cover every text position the coordinate table assigns to
                    // the story.
                    if (story == "n/a")
                        break;

                    var text = story;
                    item.StoryText.Add(text);
                }

                list.Add(item);
            }
        }

        private void AddStoryDetails(List<MyKindOfArtStoryDetailData> list, Dictionary<string, object>[] jsonObjects)
        {
            // One detail entry per JSON object, kept in input order with no end-marker check.
            foreach (var j in jsonObjects)
            {
                list.Add(new MyKindOfArtStoryDetailData()
                {
                    Detail = j["Detail"] as string,
                    Location = j["Location"] as string
                });
            }
        }
    } 
}
