using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// One Spell Ball dataset; Words stays null until it is assigned.
    /// </summary>
    public class SpellBallDataSetData
    {
        //Please note that a Dataset is like a level. This is populated from the level spreadsheet.
        public List<SpellBallData> Words { get; set; }
    }

    public class SpellBallData
    {
        /// <summary>
        /// A word paired with the letters offered for it.
        /// </summary>
        public string Word { get; set; }
        public string Letters { get; set; }
    }
}
