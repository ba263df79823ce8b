using System.Collections.Generic;
using Imagine.Interface.Enum;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Components
{
    /// <summary>
    /// What a multiple choice component is built from: its question parts, its answers, the media set
    /// that holds the box graphics, and its layout.
    /// A single question is kept under the key "Default", as the component keeps it. The sizes
    /// and box names left at 0 or null take the component's defaults.
    /// </summary>
    public class MultChoiceData
    {
        public const string DefaultQuestionKey = "Default";

        public MultChoiceData(Question question, List<Answer> answers)
            : this(new Dictionary<string, Question> { { DefaultQuestionKey, question } }, answers)
        {
        }

        public MultChoiceData(Dictionary<string, Question> questionParts, List<Answer> answers)
        {
            QuestionParts = questionParts;
            Answers = answers;
            Orientation = Orientation.Up;
            Randomize = true;
        }

        public Dictionary<string, Question> QuestionParts { get; set; }

        public List<Answer> Answers { get; set; }

        public IMediaSet MediaSet { get; set; }

        public Orientation Orientation { get; set; }

        public uint TextFontSize { get; set; }

        public uint Width { get; set; }

        public uint Height { get; set; }

        public uint QuestionAreaWidth { get; set; }

        public uint QuestionAreaHeight { get; set; }

        public uint AnswerAreaWidth { get; set; }

        public uint AnswerAreaHeight { get; set; }

        public string QuestionBoxName { get; set; }

        public string QuestionBoxHighlightName { get; set; }

        public string QuestionBoxDimName { get; set; }

        public string AnswerBoxName { get; set; }

        public string AnswerBoxHighlightName { get; set; }

        public string AnswerBoxDimName { get; set; }

        public string QuestionCustomBackground { get; set; }

        public string QuestionCustomForeground { get; set; }

        public bool Randomize { get; set; }
    }
}
