/*
 * Models a read-along comprehension dataset as a title plus its questions. Each question is built
 * through one of two concrete subclasses of an abstract base. The base constructor is the only
 * place the shared text fields are set, since their setters are private, and only QuestionType
 * stays publicly settable afterwards. Type A adds a graphic page number, and Type B adds a sample
 * page number and story text, so callers check the runtime type to reach those extras.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs.English
{
    public class ReadAlongComprehensionDataSetData
    {
        public string Title { get; set; }
        public List<ReadAlongComprehensionQuestion> Questions { get; set; } 

        public ReadAlongComprehensionDataSetData()
        {
            // Starts empty so questions can be added straight after construction.
            Questions = new List<ReadAlongComprehensionQuestion>();
        }
    }

    public abstract class ReadAlongComprehensionQuestion
    {
        public int QuestionNumber { get; private set; }
        public string QuestionText { get; private set; }
        public string AnswerText { get; private set; }
        public string Distractor1Text { get; private set; }
        public string Distractor2Text { get; private set; }
        public string FullAnswerText { get; private set; }
        public string QuestionType { get; set; }

        protected ReadAlongComprehensionQuestion(int questionNum, string questionText, string answerText, string distractor1Text, string distractor2Text, string fullAnswerText, string questionType)
        {
            QuestionNumber = questionNum;
            QuestionText = questionText;
            AnswerText = answerText;
            Distractor1Text = distractor1Text;
            Distractor2Text = distractor2Text;
            FullAnswerText = fullAnswerText;
            QuestionType = questionType;
        }
    }

    public class ReadAlongComprehensionQuestionTypeA : ReadAlongComprehensionQuestion
    {
        public int GraphicPageNumber { get; private set; }
        
        public ReadAlongComprehensionQuestionTypeA(int questionNum, string questionText, string answerText, string distractor1Text, string distractor2Text, string fullAnswerText, string questionType)
            : base(questionNum, questionText, answerText, distractor1Text, distractor2Text, fullAnswerText, questionType)
        {
        }
    }

    public class ReadAlongComprehensionQuestionTypeB : ReadAlongComprehensionQuestion
    {
        public int SamplePageNumber { get; private set; }
        public string StoryText { get; private set; }

        /// <summary>
        /// Takes storyText before questionType, unlike the base and Type A, which end with
        /// questionType; swapping those two string arguments still compiles but stores each value
        /// in the other's property.
        /// </summary>
        public ReadAlongComprehensionQuestionTypeB(int questionNum, string questionText, string answerText, string distractor1Text, string distractor2Text, string fullAnswerText, string storyText, string questionType)
            : base(questionNum, questionText, answerText, distractor1Text, distractor2Text, fullAnswerText, questionType)
        {

            StoryText = storyText;

        }
    }
}
