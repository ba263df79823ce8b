using System.Collections.Generic;
using Imagine.Interface.Framework;

namespace Imagine.Interface.WireEntities.ActivityCompleted
{
    /// <summary>
    /// A skill score of a completed activity: either counts (with the question responses) or a
    /// mastered flag. Unset parts stay null.
    /// </summary>
    public class Score
    {
        public string Skill { get; set; }

        public int? NumPossible { get; set; }

        public int? NumCorrect { get; set; }

        public bool? Mastered { get; set; }

        public List<QuestionResponse> QuestionResponses { get; set; }
    }
}
