using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Whether an activity was mastered, with the question responses behind it.
    /// </summary>
    public class ActivityMasteryData
    {
        public bool Mastered { get; set; }
        public List<ActivityQuestionInfo> Responses { get; set; } = new List<ActivityQuestionInfo>();
    }
}
