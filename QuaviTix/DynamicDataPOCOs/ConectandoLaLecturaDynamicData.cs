/*
 * Holds one numbered dataset with a question type and a list of questions; each question carries
 * its text, a skill name, an audio name and its own list of answer options with text and audio.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs {

    public class ConectandoLaLecturaDatasetData {
        public int DatasetNum { get; set; }
        public string QuestionType { get; set; }
        public List<ConectandoLaLecturaQuestionData> Questions { get; set; }
    }

    public class ConectandoLaLecturaQuestionData {
        public string QuestionText { get; set; }
        public string SkillName { get; set; }
        public string QuestionAudio { get; set; }
        public List<ConectandoLaLecturaOptionData> Options { get; set; }
    }

    public class ConectandoLaLecturaOptionData {
        public string OptionText { get; set; }
        public string OptionAudio { get; set; }
    }
}
