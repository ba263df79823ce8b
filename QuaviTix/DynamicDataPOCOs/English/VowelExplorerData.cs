/*
 * Holds one dataset of vowel questions, each with a level, a demo flag, a skill, a target sound, a
 * target and its distractors. Both constructors start their lists empty, so a new question has no
 * distractors until some are added.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs.English
{
    public class VowelExplorerData
    {

        public int Dataset { get; set; }
        public List<QuestionData> QuestionDatas { get; set; }

        public class QuestionData
        {
            public int QuestionNumber { get; set; }
            public int QuestionLevel { get; set; }
            public bool IsDemo { get; set; }
            public string SkillName { get; set; }
            public string TargetSound { get; set; }
            public string Target { get; set; }
            public List<string> Distractors { get; set; }

            public QuestionData()
            {
                Distractors = new List<string>();
            }
        }


        public VowelExplorerData()
        {
            QuestionDatas = new List<QuestionData>();
        }
    }
}
