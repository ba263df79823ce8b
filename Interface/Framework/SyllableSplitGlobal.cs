namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Shared values of SyllableSplit.
    /// </summary>
    public static class SyllableSplitGlobal
    {
        /// <summary>
        /// The QuestionItemType numbers of SyllableSplit's question items. The numbers follow the
        /// order in which the data provider reads the items, from 1.
        /// </summary>
        public enum DataId
        {
            TargetWord = 1,
            CorrectSplit,
            Distractors,
            FeedbackSentences,
            SkillNames,
            DatasetName
        }
    }
}
