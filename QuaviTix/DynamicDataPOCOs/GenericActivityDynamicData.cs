/*
 * Plain data objects nest an activity's datasets, each dataset's questions and each question's
 * items. Every level except the items is built with an empty child list, so callers can add to
 * these lists straight after construction.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class GenericActivityDynamicData
    {
        public string ActivityName;
        public string ActivityAcronym;
        public string NarratorName;
        public List<GenericDatasetDynamicData> DatasetInfos;

        public GenericActivityDynamicData()
        {
            DatasetInfos = new List<GenericDatasetDynamicData>();
        }
    }

    public class GenericDatasetDynamicData
    {
        public int Dataset;
        public List<GenericQuestionDynamicData> QuestionInfos;

        public GenericDatasetDynamicData()
        {
            QuestionInfos = new List<GenericQuestionDynamicData>();
        }
    }

    public class GenericQuestionDynamicData
    {
        public int QuestionNumber;
        public List<GenericQuestionItemDynamicData> QuestionItems;

        public GenericQuestionDynamicData()
        {
            QuestionItems = new List<GenericQuestionItemDynamicData>();
        }
    }

    /// <summary>
    /// Leaf of the tree, with no list to initialise, so it has no constructor.
    /// </summary>
    public class GenericQuestionItemDynamicData
    {
        public QuestionItemType QuestionItemType;
        public string Text;
        public string Description;
    }
}
