/*
 * Holds one numbered dataset of cognate pairs, each with Spanish and English words, the audio
 * names for both, an icon filename and a skill name.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class CognadosIntroduccionDatasetData
    {
        public int DatasetNum { get; set; }
        public List<CognadosIntroduccionCognateData> Cognates { get; set; }

        /// <summary>
        /// Cognates starts as an empty list, so entries can be added right after construction
        /// without a null check; the setter can still replace it.
        /// </summary>
        public CognadosIntroduccionDatasetData()
        {
            Cognates = new List<CognadosIntroduccionCognateData>();
        }
    }

    public class CognadosIntroduccionCognateData
    {
        public string SpanishCognate { get; set; }
        public string EnglishCognate { get; set; }
        public string SpanishCognateAudio { get; set; }
        public string EnglishCognateAudio { get; set; }
        public string CognateIconFilename { get; set; }
        public string SkillName { get; set; }
    }
}
