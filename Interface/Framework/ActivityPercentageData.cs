using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Correct and possible counts of an activity, with the question responses behind them.
    /// </summary>
    public class ActivityPercentageData
    {
        public int NumCorrect { get; set; }
        public int NumPossible { get; set; }
        public List<ActivityQuestionInfo> Responses { get; set; } = new List<ActivityQuestionInfo>();
    }
}
