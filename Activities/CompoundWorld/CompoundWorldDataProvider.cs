/*
 * Builds a CompoundWorldData for one dataset from dictionaries that the injected
 * IDynamicDataProvider parses out of JSON. The JSON-taking constructor loads the text into the
 * provider first, so GetDatasetData can then fetch any dataset from it. Each entry under
 * QuestionInfos becomes one QuestionData, and its QuestionItems fill that object's fields by
 * numeric item type and, for some types, by a description string.
 */
using QuaviTix.DynamicDataPOCOs.English;
using Imagine.Interface.Framework;

namespace Imagine.Activities.CompoundWorld
{
    public class CompoundWorldDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public CompoundWorldDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the other constructor so the provider field is set before LoadJson is called
        /// on it.
        /// </summary>
        public CompoundWorldDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// Reads the top-level dictionary for the given dataset and walks its question infos in
        /// order, appending one QuestionData per info.
        /// </summary>
        public CompoundWorldData GetDatasetData(int dataset)
        {
            var topLevelDictionary = _dynamicDataProvider.GetDatasetJson(dataset);
            // The dictionary values are untyped, so Dataset is converted with Convert.ToInt32; a
            // numeric string such as "3" also converts to 3.
            var data = new CompoundWorldData { Dataset = System.Convert.ToInt32(topLevelDictionary["Dataset"]) };
            var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(topLevelDictionary["QuestionInfos"]);
            // With no question infos, the result carries only the Dataset number and no added
            // questions.
            if (questionInfos == null)
            {
                return data;
            }
            foreach (var questionInfo in questionInfos)
            {
                // populate a single instance of QuestionData that will be added to data.QuestionDatas
                CompoundWorldData.QuestionData questionData = new CompoundWorldData.QuestionData();

                // Unlike QuestionInfos, the QuestionItems result is not checked for null before it
                // is iterated.
                var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);
                foreach (var questionItem in questionItems)
                {
                    object questionType = questionItem["QuestionItemType"];
                    // Codes 0, 2, 3, 4 and 6 are handled; any other code, such as 1 or 5, matches
                    // no case and the item is skipped.
                    int questionTypeCode = System.Convert.ToInt32(questionType);
                    string distractorText;
                    switch (questionTypeCode)
                    {
                        case 0:
                            // The "as string" cast yields null when Text is not a string, and a
                            // later item of the same type overwrites an earlier one.
                            questionData.QuestionForm = questionItem["Text"] as string;
                            break;
                        case 2:
                            questionData.CorrectAnswer = questionItem["Text"] as string;
                            break;
                        case 3:
                            distractorText = questionItem["Text"] as string;
                            // Distractors are appended in item order, and repeated texts are all
                            // kept.
                            questionData.Distractors.Add(distractorText);
                            break;
                        case 4:
                            {
                                // Descriptions must match these strings exactly; an item whose
                                // description matches none is ignored.
                                switch (questionItem["Description"] as string)
                                {
                                    case "Target Sentence":
                                        questionData.TargetSentence = questionItem["Text"] as string;
                                        break;
                                    case "Target Word":
                                        questionData.TargetWord = questionItem["Text"] as string;
                                        break;
                                    case "TargetBaseWord1":
                                        questionData.TargetBaseWord1 = questionItem["Text"] as string;
                                        break;
                                    case "TargetBaseWord2":
                                        questionData.TargetBaseWord2 = questionItem["Text"] as string;
                                        break;
                                    case "[Target word] is/are":
                                        questionData.TargetWordIs = questionItem["Text"] as string;
                                        break;
                                }
                            }
                            break;
                        case 6:
                            {
                                // Skill names are picked by the same exact description match, so
                                // at most three skill slots are filled.
                                switch (questionItem["Description"] as string)
                                {
                                    case "Skill Name1":
                                        questionData.SkillName1 = questionItem["Text"] as string;
                                        break;
                                    case "Skill Name2":
                                        questionData.SkillName2 = questionItem["Text"] as string;
                                        break;
                                    case "Skill Name3":
                                        questionData.SkillName3 = questionItem["Text"] as string;
                                        break;
                                }
                            }
                            break;
                    }
                }

                // A QuestionData is added even when none of its items matched, leaving its fields
                // at their defaults.
                data.QuestionDatas.Add(questionData);
            }
            return data;
        }
    }
}
