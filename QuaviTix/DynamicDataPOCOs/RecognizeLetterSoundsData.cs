/*
 * Holds a numbered dataset of letter-sound questions. Each question offers a target and two
 * distractors as options that carry their own audio, video and letters. The constructor starts
 * Questions empty, but the three options of a question stay null until set.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class RecognizeLetterSoundsData
    {
        //This property tells us the Dataset Number
        public int Dataset { get; set; }

        public List<RLSQuestion> Questions { get; set; }

        public RecognizeLetterSoundsData()
        {
            Questions = new List<RLSQuestion>();
        }
    }

    public class RLSQuestion
    {
        public string Letters { get; set; }
        public RLSQuestionOption Target { get; set; }
        public RLSQuestionOption Distractor1 { get; set; }
        public RLSQuestionOption Distractor2 { get; set; }
        public string Skill { get; set; }
    }
    public class RLSQuestionOption
    {
        public string Audio { get; set; }
        public string Video { get; set; }
        public string Letters { get; set; }
    }

}
