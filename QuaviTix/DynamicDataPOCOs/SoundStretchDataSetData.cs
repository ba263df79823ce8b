using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// One Sound Stretch dataset; Words stays null until it is assigned.
    /// </summary>
    public class SoundStretchDataSetData
    {
        //Please note that a Dataset is like a level. This is populated from the level spreadsheet.
        public List<SoundStretchData> Words { get; set; }
    }

    public class SoundStretchData
    {
        public string Word { get; set; }
    }
}
