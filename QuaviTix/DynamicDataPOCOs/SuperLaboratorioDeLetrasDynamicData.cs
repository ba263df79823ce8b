/*
 * Holds one numbered dataset of assessments, each with a count of times assessed and lists of
 * target and distractor letters, every letter paired with an audio name.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs {
    public class SuperLaboratorioDeLetrasDatasetData {
        public int DatasetNum { get; set; }
        public List<SuperLaboratorioDeLetrasAssessmentData> Assessment { get; set; }
    }

    public class SuperLaboratorioDeLetrasAssessmentData {
        public int NumTimesAssessed { get; set; }
        /// <summary>
        /// Target is a list, so one assessment can hold several target letters.
        /// </summary>
        public List<SuperLaboratorioDeLetrasLetterData> Target { get; set; }
        public List<SuperLaboratorioDeLetrasLetterData> Distractors { get; set; }
    }

    public class SuperLaboratorioDeLetrasLetterData {
        public string Letter { get; set; }
        public string Audio { get; set; }
    }
}
