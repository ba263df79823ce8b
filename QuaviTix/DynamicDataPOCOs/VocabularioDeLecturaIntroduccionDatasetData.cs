/*
 * Holds one introduction dataset as a list of target words, each with its article form,
 * definition, example sentence and their audio.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class VocabularioDeLecturaIntroduccionDatasetData
    {
        public int DatasetNum { get; set; }
        /// <summary>
        /// Not initialised here, so it stays null until assigned.
        /// </summary>
        public List<VocabularioDeLecturaIntroduccionWordData> WordData { get; set; }
    }

    public class VocabularioDeLecturaIntroduccionWordData
    {
        public string SkillName { get; set; }
        public string TargetWord { get; set; }
        public string TargetWordWithArticle { get; set; }
        public string TargetWordAudio { get; set; }
        public string Definition { get; set; }
        public string Sentence { get; set; }
        public string SentenceAudio { get; set; }
        public string AuxiliaryVerb { get; set; }
    }
}
