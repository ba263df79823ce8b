/*
 * Describes a listen-and-find dataset: answer items with their graphics, drop percent and audio
 * prompts, distractor items tied by index with their own audio, and a list of hotspot points. Each
 * item class has a full constructor and an empty one for filling fields one by one.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs{
    public class ListenAndFindQuestionData
    {
        public double DropPercent;

        public double Radius;
        public string Target;

        public string TargetGraphic;
        public string HilightedHotSpotGraphic;
        public string QuestionAudio;
        public string QuestionAudio2;
        public string IncorrectItemAudio;
        public string IncorrectLocationAudio;
        public string CorrectAudio;

        public int ConversationCount;
        /// <summary>
        /// Radius, HilightedHotSpotGraphic, CorrectAudio and ConversationCount are not parameters,
        /// so they stay 0 or null until set.
        /// </summary>
        public ListenAndFindQuestionData(double dropPercent, string target, string targetGraphic, string questionAudio, string questionAudio2, string incorrectItemAudio, string incorrectLocationAudio)
        {
            Target = target;
            TargetGraphic = targetGraphic;
            DropPercent = dropPercent;
            QuestionAudio = questionAudio;
            QuestionAudio2 = questionAudio2;
            IncorrectItemAudio = incorrectItemAudio;
            IncorrectLocationAudio = incorrectLocationAudio;
        }

        public ListenAndFindQuestionData(){}

    }

    public class ListenAndFindDistractorData
    {
        public int ItemIndex;
        public string DistractorAudio;
        public string DistractorAudio2;
        public string HilightDistractorAudio;

        /// <summary>
        /// HilightDistractorAudio is not a parameter and stays null until set.
        /// </summary>
        public ListenAndFindDistractorData(int itemIndex, string distractorAudio, string distractorAudio2)
        {
            ItemIndex = itemIndex;
            DistractorAudio = distractorAudio;
            DistractorAudio2 = distractorAudio2;
        }

        public ListenAndFindDistractorData(){}
        
    }

    public class ListenAndFindData
    {
        public List<ListenAndFindQuestionData> Answers;
        public List<ListenAndFindDistractorData> Distractors;
        public List<Point> HotSpots;
        public string Dataset { get; set; }

        /// <summary>
        /// All three lists start empty; Dataset stays null until assigned.
        /// </summary>
        public ListenAndFindData()
        {
            Answers = new List<ListenAndFindQuestionData>();
            Distractors = new List<ListenAndFindDistractorData>();
            HotSpots = new List<Point>();
        }
    }
}
