/*
 * Turns one numbered dataset from a dynamic data provider into test-section details, questions,
 * and progress counts. The dataset is a string-keyed dictionary fetched by its number as text.
 * Questions are built from nested dictionaries: each question holds options, an optional passage
 * and media items, and each option can hold media items of its own. Every lookup uses the
 * dictionary indexer, so a missing key throws KeyNotFoundException. A key that is present with a
 * null value is handled separately in each getter. GetProgressDict also reads the neighbouring
 * datasets that share this one's form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Data.Static;
using Imagine.Interface.Framework;
using Imagine.Interface.WireEntities;

namespace Imagine.Activities.PreAndPlacementTest
{
    public class PreAndPlacementTestDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;
        private Dictionary<string, object> _datasetJson;

        public PreAndPlacementTestDataProvider(IDynamicDataProvider dynamicDataProvider, int dataset)
        {
            _dynamicDataProvider = dynamicDataProvider;
            _datasetJson = _dynamicDataProvider.Get<Dictionary<string, object>>(dataset.ToString());
        }

        public PreAndPlacementTestDataProvider(string json, IDynamicDataProvider dynamicDataProvider, int dataset)
            : this(dynamicDataProvider, dataset)
        {
            // The chained constructor has already read the dataset before this JSON is loaded. The
            // read is repeated here so the loaded data replaces it.
            _dynamicDataProvider.LoadJson(json);
            _datasetJson = _dynamicDataProvider.Get<Dictionary<string, object>>(dataset.ToString());
        }

        public string GetTestSectionId()
        {
            return _datasetJson["TestSectionID"].ToString();
        }

        public string GetTestSectionInstanceId()
        {
            // The key must exist; a null value yields "0".
            if(_datasetJson["TestSectionInstanceId"] == null)
            {
                return "0";
            }
            
            return _datasetJson["TestSectionInstanceId"].ToString();
        }

        public string GetTestSectionName()
        {
            return (string)_datasetJson["TestSectionName"];
        }

        public TestType GetTestType()
        {
            var jsonType = _datasetJson["TestType"].ToString();
            // Enum.Parse throws unless the text is a TestType member name or a number, and the
            // match is case-sensitive.
            var type = (TestType)Enum.Parse(typeof(TestType), jsonType);

            return type;
        }

        public double GetMinimumPortion()
        {
            return Convert.ToDouble(_datasetJson["MinimumPortion"]);
        }

        public string GetSkill()
        {
            var skill = _datasetJson["Skill"];
         
            if (skill == null)
            {
                return null;
            }

            return (string)_datasetJson["Skill"];
        }

        public int GetUnitNumber()
        {
            var unitNumber = _datasetJson["UnitNumber"];
            
            if(unitNumber == null)
            {
                // -1 marks a dataset with no unit; GetProgressDict uses the same marker.
                return -1;
            }
           
            return Convert.ToInt32(unitNumber);
        }

        public List<TestQuestion> GetTestQuestions()
        {
            var jsonQuestions = _dynamicDataProvider.ToArrayOfDictionaries(_datasetJson["TestQuestions"]);

            // An empty question array gives a new empty list rather than null.
            if (!jsonQuestions.Any())
            {
                return new List<TestQuestion>();
            }

            var questions = new List<TestQuestion>();
            
            foreach (var jsonQuestion in jsonQuestions)
            {
                questions.Add(GetTestQuestion(jsonQuestion));
            }

            return questions;
        }

        private TestQuestion GetTestQuestion(Dictionary<string, object> jsonQuestion)
        {
            var question = new TestQuestion();
            question.TestQuestionId = jsonQuestion["TestQuestionId"].ToString();
            
            question.Text = (string)jsonQuestion["Text"];
           
            question.MediaItems = GetMediaItems(jsonQuestion);
            question.TestQuestionTestOptions = GetOptions(jsonQuestion);

            // Layout and TestPassage are optional; a null value leaves the property at its
            // default.
            if (jsonQuestion["Layout"] != null)
            {
                question.Layout = jsonQuestion["Layout"].ToString();
            }
            
            if (jsonQuestion["TestPassage"] != null)
            {
                question.TestPassage = GetTestPassage((Dictionary<string, object>)_dynamicDataProvider.ToDictionary(jsonQuestion["TestPassage"]));
            }
            
            return question;
        }

        private TestPassage GetTestPassage(Dictionary<string, object> question)
        {
            if (question == null)
            {
                return null;
            }

            var testPassage = new TestPassage()
            {
                PassageId = question["PassageId"].ToString(),
                Text = question["Text"] as string,
                MediaItems = GetMediaItems(question)
            };

            return testPassage;
        }

        private TestQuestionTestOption GetTestOption(Dictionary<string, object> option)
        {
            var testOption = new TestQuestionTestOption()
            {
                Target = Convert.ToBoolean(option["Target"]),
                TestOptionId = option["TestOptionId"].ToString(),
                Text = option["Text"] as string,
                MediaItems = GetMediaItems(option)
            };

            return testOption;
        }

        private List<TestQuestionTestOption> GetOptions(Dictionary<string, object> jsonObject)
        {
            var jsonOptions = _dynamicDataProvider.ToArrayOfDictionaries(jsonObject["TestQuestionTestOptions"]);
            
            var testOptions = new List<TestQuestionTestOption>();

            foreach (var jsonOption in jsonOptions)
            {
                testOptions.Add(GetTestOption(jsonOption));
            }

            return testOptions;
        }

        private TestMedia GetTestMedia(Dictionary<string, object> mediaItem)
        {
            var mediaType = mediaItem["MediaType"].ToString();
            TestMediaType result;
            // Text that parses as a TestMediaType is replaced by the member's name, so a numeric
            // string becomes that member's name. Text that does not parse is kept as it is.
            if (TestMediaType.TryParse(mediaType, out result))
                mediaType = result.ToString();
            return new TestMedia()
            {
                MediaName = mediaItem["MediaName"] as string,
                MediaType = mediaType
            };
        }

        private List<TestMedia> GetMediaItems(Dictionary<string, object> jsonObject)
        {
            // An empty media array gives null, not an empty list, so callers must allow for a null
            // MediaItems.
            if (_dynamicDataProvider.ToObjectArray(jsonObject["MediaItems"]).Length == 0
                || _dynamicDataProvider.ToArrayOfDictionaries(jsonObject["MediaItems"]).Length == 0)
            {
                return null;
            }

            var jsonMediaItems = _dynamicDataProvider.ToArrayOfDictionaries(jsonObject["MediaItems"]);

            var mediaItems = new List<TestMedia>();

            foreach (var jsonMediaItem in jsonMediaItems)
            {
                mediaItems.Add(GetTestMedia(jsonMediaItem));
            }

            return mediaItems;
        }

        /// <summary>
        /// gets the description in the format
        /// NumOfSeparators:[number]
        /// NumOfAnsweredQuestions:[number]
        /// </summary>
        /// <param name="theDataset">current dataset number</param>
        /// <param name="theUnit">currnet unit number</param>
        public Dictionary<string, int> GetProgressDict(int theDataset, string theUnit)
        {
            Dictionary<string, int> returnDict = new Dictionary<string,int>();
            string form = _datasetJson["Form"].ToString();
            // This scans the 20 dataset numbers from theDataset−10 to theDataset+9; for 105 that
            // is 95 through 114. Numbers the provider has no dataset for are skipped.
            for (int dataSetIter = theDataset - 10; dataSetIter < theDataset + 10; dataSetIter++)
            {
                var currDataset = _dynamicDataProvider.Get<Dictionary<string, object>>(dataSetIter.ToString());
               
                if (currDataset != null)
                {
                    if (currDataset["Form"].ToString() == form)
                    {
                        var unitNum = currDataset["UnitNumber"] == null ? "-1" : currDataset["UnitNumber"].ToString();
                        // Unit numbers are compared as strings, so theUnit must match the stored
                        // value's ToString exactly; a missing one reads -1, as in GetUnitNumber.
                        if (unitNum == theUnit)
                        {
                            var numberOfQuestions = _dynamicDataProvider.ToArrayOfDictionaries(currDataset["TestQuestions"]).Count();
                            returnDict.Add(dataSetIter.ToString(), numberOfQuestions);
                        }
                    }
                }
            }
            
            // Question counts are summed only for matches numbered below theDataset. Example:
            // matches 103 (5 questions), 104 (4) and 105 (6) with theDataset 105 give 14
            // separators and 9 answered. With no matches at all, NumOfSeparators is −1.
            var keysLowerThanOriginalDataset = returnDict.Select(x => x.Key).Where(key => int.Parse(key) < theDataset);
            var values = keysLowerThanOriginalDataset.Select(key => returnDict[key]).ToList();

            return new Dictionary<string, int>(){
                {"NumOfSeparators", returnDict.Sum(x => x.Value) - 1},
                {"NumOfAnsweredQuestions", values.Sum()},
            };
        }
    }
}
