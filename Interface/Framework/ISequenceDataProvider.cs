/*
 * Holds saved strings, percentage scores, mastery flags and mastery scores with response data,
 * each as a dictionary keyed by string that callers may replace wholesale.
 */
using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    public interface ISequenceDataProvider
    {
        Dictionary<string, string> SavedData { get; set; }
        Dictionary<string, ActivityPercentageData> PercentageScores { get; set; }
        Dictionary<string, bool> MasteryScores { get; set; }
        Dictionary<string, ActivityMasteryData> MasteryScoresWithResponseData { get; set; }
    }
}
