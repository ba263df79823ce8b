using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// Public fields throughout this file, each null until assigned.
    /// </summary>
    public class MonsterBlendActivityData
    {
        /// <summary>
        /// Known as a "Dataset" in each program's spreadsheet
        /// </summary>
        public List<MonsterBlendDatasetData> Datasets;
    }

    /// <summary>
    /// One Monster Blend dataset. Questions is not initialised here.
    /// </summary>
    public class MonsterBlendDatasetData
    {
        /// <summary>
        /// The 1-helped trials are 1-4, 2-helped trials are 5-8, and the 3-helped trials are 9-12
        /// </summary>
        public int DatasetNumber;
        public List<MonsterBlendQuestionData> Questions;
    }

    /// <summary>
    /// One question: the phoneme texts that blend into TargetText, plus two distractors.
    /// </summary>
    public class MonsterBlendQuestionData
    {
        public int QuestionNumber;

        public List<string> PhonemeTexts;

        public string TargetText;
        public string Distractor1Text;
        public string Distractor2Text;
    }
}
