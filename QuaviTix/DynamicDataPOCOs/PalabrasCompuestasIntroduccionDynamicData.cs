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
        /// Skill scored when the child builds the word from its parts ("Skill Name 1"), and the
        /// skill scored when the child picks its meaning ("Skill Name 2").
        /// </summary>
        public string SkillNameParts { get; set; }
        public string SkillNameMeaning { get; set; }
        /// <summary>
        /// TargetWord is the compound word, built from FirstWordPart followed by SecondWordPart.
        /// </summary>
        public string TargetWord { get; set; }
        public string FirstWordPart { get; set; }
        public string SecondWordPart { get; set; }
    }
}
