/*
 * Plain container for saved data and score dictionaries, all keyed by string. The constructor
 * starts every dictionary empty so readers don't see null, though the public setters let callers
 * replace any of them, including with null.
 */
using System.Collections.Generic;
using Imagine.Interface.Framework;

namespace Imagine.Framework.ServerCommunication
{
    public class SequenceDataProvider : ISequenceDataProvider
    {
        public SequenceDataProvider()
        {
            SavedData = new Dictionary<string, string>();
            PercentageScores = new Dictionary<string, ActivityPercentageData>();
            MasteryScores = new Dictionary<string, bool>();
            MasteryScoresWithResponseData = new Dictionary<string, ActivityMasteryData>();
        }

        public Dictionary<string, string> SavedData { get; set; }
        public Dictionary<string, ActivityPercentageData> PercentageScores { get; set; }
        public Dictionary<string, bool> MasteryScores { get; set; }
        public Dictionary<string, ActivityMasteryData> MasteryScoresWithResponseData { get; set; }
    }
}
