using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// One Sound Check dataset; Words stays null until it is assigned.
    /// </summary>
    public class SoundCheckDataSetData
    {
        //Please note that a Dataset is like a level. This is populated from the level spreadsheet.
        public List<SoundCheckData> Words { get; set; }
    }

    /// <summary>
    /// Holds only the number of sounds for each entry.
    /// </summary>
    public class SoundCheckData
    {
        public int NumberOfSounds { get; set; }
    }
}
