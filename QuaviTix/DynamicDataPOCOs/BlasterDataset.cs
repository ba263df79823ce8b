using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// The main data structure of Fast Enough.  The dataset includes a list of target words the player is asked to find
    /// distracted by "easy" (dissimilar), "medium" (spelling similar or much shorter words) and "hard" (very similar) words that differ from target words by 1 letter.
    /// </summary>
    public class BlasterDataSetData
    {
        /// <summary>
        /// Each entry pairs one target word with three tiers of distractors.
        /// </summary>
        public List<BlasterWordData> Words { get; set; }
    }

    public class BlasterWordData
    {
        /// <summary>
        /// The hard distractors differ from this target by one letter.
        /// </summary>
        public string Target { get; set; }
        public string[] EasyDistractors { get; set; }
        public string[] MediumDistractors { get; set; }
        public string[] HardDistractors { get; set; }
    }
}
