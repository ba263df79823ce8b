using System.Collections.Generic;
using Imagine.Interface.Enum;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Components
{
    /// <summary>
    /// What a multiple correct component is built from: as for multiple choice (laid out
    /// horizontally), plus the boxes that mark a graded answer correct or incorrect.
    /// </summary>
    public class MultCorrectData : MultChoiceData
    {
        public MultCorrectData(Question question, List<Answer> answers)
            : this(new Dictionary<string, Question> { { DefaultQuestionKey, question } }, answers)
        {
        }

        public MultCorrectData(Dictionary<string, Question> questionParts, List<Answer> answers)
            : base(questionParts, answers)
        {
            Orientation = Orientation.Horizontal;
        }

        public string CorrectBoxName { get; set; }

        public string IncorrectBoxName { get; set; }
    }
}
