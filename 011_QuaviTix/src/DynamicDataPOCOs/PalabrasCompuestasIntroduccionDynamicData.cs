using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// Dataset for PalabrasCompuestasIntroduccion. WordData stays null until it is assigned.
    /// </summary>
    public class PalabrasCompuestasIntroduccionDatasetData
    {
        public int DatasetNum { get; set; }
        public List<PalabrasCompuestasIntroduccionWordData> WordData { get; set; }
    }

    public class PalabrasCompuestasIntroduccionWordData
    {
        public string SkillName { get; set; }
        /// <summary>
        /// TargetWord is the compound word, built from FirstWordPart followed by SecondWordPart.
        /// </summary>
        public string TargetWord { get; set; }
        public string FirstWordPart { get; set; }
        public string SecondWordPart { get; set; }
    }
}
