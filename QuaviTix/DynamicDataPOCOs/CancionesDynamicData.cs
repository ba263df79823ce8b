/*
 * Holds one numbered dataset naming a skill to score and a list of options, each an option text
 * with its audio name.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class CancionesDatasetData
    {
        public int DatasetNum { get; set; }
        public string SkillToScore { get; set; }
        public List<CancionesOptionData> Options { get; set; }
    }

    public class CancionesOptionData
    {
        public string OptionText { get; set; }
        public string OptionAudio { get; set; }
    }
}
