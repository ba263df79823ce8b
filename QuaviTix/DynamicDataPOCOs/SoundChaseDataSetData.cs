using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// One Sound Chase dataset; Words stays null until it is assigned.
    /// </summary>
    public class SoundChaseDataSetData
    {
        //Please note that a Dataset is like a level. This is populated from the level Sounds.
        public List<SoundChaseData> Words { get; set; }
    }

    /// <summary>
    /// One word, split into its sounds.
    /// </summary>
    public class SoundChaseData
    {
        /// <summary>
        /// Marks an entry that is used as a model.
        /// </summary>
        public bool IsModel { get; set; }
        public string Word { get; set; }
        /// <summary>
        /// Matched by index with SoundAudioNames, so the two arrays must be the same length.
        /// </summary>
        public string[] Sounds { get; set; }
        public string[] SoundAudioNames { get; set; }

    }
}
