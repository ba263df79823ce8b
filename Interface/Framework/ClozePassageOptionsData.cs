/*
 * Holds one cloze item's number, target, option order and skill tags.
 */
namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One blank of a cloze passage.
    /// </summary>
    public class ClozePassageOptionsData
    {
        public int ItemNumber { get; set; }
        public string Target { get; set; }
        /// <summary>
        /// The option order is kept as a string, so its format is whatever the reading code
        /// expects.
        /// </summary>
        public string OptionOrder { get; set; }
        public string SkillStrategyType { get; set; }
        public string SkillWordType { get; set; }
        public string SkillGrammaticalIssue { get; set; }
    }
}
