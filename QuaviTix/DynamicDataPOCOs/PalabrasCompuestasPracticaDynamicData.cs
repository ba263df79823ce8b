/*
 * Holds one numbered dataset of compound-word entries. Each entry carries dataset, lesson and
 * skill names, the word with its translation and explanation, and both parts with English text,
 * audio and a type.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class PalabrasCompuestasPracticaDatasetData
    {
        public int DatasetNum { get; set; }
        public List<PalabrasCompuestasPracticaData> Data { get; set; }

        /// <summary>
        /// Data starts as an empty list, so entries can be added straight after construction.
        /// </summary>
        public PalabrasCompuestasPracticaDatasetData() {
            Data = new List<PalabrasCompuestasPracticaData>();
        }
    }

    public class PalabrasCompuestasPracticaData
    {
        /// <summary>
        /// This string name sits apart from the container's integer DatasetNum, and nothing here
        /// keeps the two in step.
        /// </summary>
        public string DatasetName { get; set; }
        public string LessonName { get; set; }
        public string SkillName { get; set; }
        public string Word { get; set; }
        public string Translation { get; set; }
        public string FirstWord { get; set; }
        public string FirstWordEng { get; set; }
        public string FirstWordAudio { get; set; }
        public string SecondWord { get; set; }
        public string SecondWordEng { get; set; }
        public string SecondWordAudio { get; set; }
        public string Explanation { get; set; }
        /// <summary>
        /// How each word part is shown: "Animation" or "Graphic".
        /// </summary>
        public string FirstWordType { get; set; }
        public string SecondWordType { get; set; }
    }
}
