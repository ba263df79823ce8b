#region using
using System;
using System.Dynamic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

#endregion

namespace Imagine.Activities.VowelDrop
{
    /// <summary>
    /// VowelDrop dynamic data json is passed to this class.  
    /// Methods return compiled data for a given dataset.  
    /// VowelDrop data is not shared across datasets in this game
    /// </summary>
    public class VowelDropDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        /// <summary>
        /// Constructor.
        /// </summary>
        public VowelDropDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public VowelDropDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            // The JSON is loaded once here; every later GetDatasetData call reads from this loaded
            // data.
            _dynamicDataProvider.LoadJson(json);
        }

        #region public methods

        /// <summary>
        /// Return vowelDrop 'words and vowels' data in POCO object's for a given dataset.
        /// </summary>
        public VowelDropData GetDatasetData(int dataset)
        {
            var dsJson = _dynamicDataProvider.GetDatasetJson(dataset);
            // The number stored in the returned data is read from the JSON, not taken from the
            // argument, so the two can differ.
            var ds = Convert.ToInt32(dsJson["Dataset"]);
            var vowelDrop = new VowelDropData
            {
                Dataset = ds
            };
            var dsQuestionInfoArr = _dynamicDataProvider.ToArrayOfDictionaries(dsJson["QuestionInfos"]);
            // A dataset with no question array yields data holding only the dataset number and an
            // empty target list.
            if (dsQuestionInfoArr != null)
            {
                //each QuestionInfoType contains one target vowel and its words (QuestionItemType's)
                foreach (var questionInfo in dsQuestionInfoArr)
                {
                    var targetV = new VowelDropData.TargetVowel();
                    // Convert.ToInt32 throws when the value cannot be converted to a number, which
                    // aborts the whole dataset.
                    targetV.VowelNumber = Convert.ToInt32(questionInfo["QuestionNumber"]);
                    // A question without an item array is never added to TargetVowels, so the list
                    // can be shorter than QuestionInfos.
                    var questionItemArr = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);
                    if (questionItemArr != null)
                    {
                        //each QuestionItemType contains one target element (i.e. a word or a vowel)
                        foreach (var questionItem in questionItemArr)
                        {
                            var itype = questionItem["QuestionItemType"];
                            var i = Convert.ToInt32(itype);

                            // Item types outside these four are skipped without error.
                            switch (i)
                            {
                                // if it's a vowel then there can only be one vowel per VowelNumber
                                case (int)GameDatabase.GameDataEnum.QuestionItemTypeEnum.vowel:
                                    // A second vowel item for the same question overwrites the
                                    // first; "as string" leaves Vowel null when Text is not a
                                    // string.
                                    targetV.Vowel = questionItem["Text"] as string;
                                    break;
                                // there can be up to four words attached to a vowel
                                case (int)GameDatabase.GameDataEnum.QuestionItemTypeEnum.word:
                                    // Words fill the first free slot in the order they appear in
                                    // the data, so slot position follows item order, not any
                                    // number on the item.
                                    if (targetV.Word1 == null)
                                    {
                                        targetV.Word1 = questionItem["Text"] as string;
                                    }
                                    else
                                    {
                                        if (targetV.Word2 == null)
                                        {
                                            targetV.Word2 = questionItem["Text"] as string;
                                        }
                                        else
                                        {
                                            if (targetV.Word3 == null)
                                            {
                                                targetV.Word3 = questionItem["Text"] as string;
                                            }
                                            else
                                            {
                                                // Any fifth or later word item lands here too, so
                                                // each one overwrites Word4 and only the last of
                                                // them is kept.
                                                targetV.Word4 = questionItem["Text"] as string;
                                            }
                                        }
                                    }
                                    break;
                                // 'pattern' denotes the pattern code
                                case (int)GameDatabase.GameDataEnum.QuestionItemTypeEnum.pattern:
                                    targetV.Pattern = questionItem["Text"] as string;
                                    break;
                                case (int)GameDatabase.GameDataEnum.QuestionItemTypeEnum.skill_name:
                                    targetV.SkillName = questionItem["Text"] as string;
                                    break;
                            }
                        }
                        //add the target vowel and it's words to the vowelDrop collection
                        vowelDrop.TargetVowels.Add(targetV);
                    }
                }
            }
            return vowelDrop;
        }

        #endregion public methods
    }
}
