/*
 * Assembles the record sent when an activity finishes. Scores and saved key/value data come from
 * the sequence data provider, identity fields from session data, elapsed time from the session
 * timers and test results from previous-activity data. It only reads these sources and builds new
 * objects on each call. Empty collections are sent as null rather than as empty lists.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.WireEntities.ActivityCompleted;

namespace Imagine.Framework.ServerCommunication
{
    public class CompletedActivityDataBuilder : ICompletedActivityDataBuilder
    {
        private readonly ISessionData _sessionData;
        private readonly IPreferences _preferences;
        private readonly ISequenceDataProvider _sequenceDataProvider;
        private readonly IPreviousActivityData _previousActivityData;
        private readonly ISessionTimes _sessionTimes;

        public CompletedActivityDataBuilder(ISessionData sessionData, IPreferences preferences, ISequenceDataProvider sequenceDataProvider, IPreviousActivityData previousActivityData, ISessionTimes sessionTimes)
        {
            _sessionData = sessionData;
            _preferences = preferences;
            _sequenceDataProvider = sequenceDataProvider;
            _previousActivityData = previousActivityData;
            _sessionTimes = sessionTimes;
        }

        public CompletedActivityData Build()
        {
            var scores = new List<Score>();
            if (_sequenceDataProvider.PercentageScores != null)
            {
                foreach (var percentageScore in _sequenceDataProvider.PercentageScores)
                {
                    // Each percentage score becomes one Score entry, with NumPossible and
                    // NumCorrect converted to nullable ints. Mastery scores below add separate
                    // entries, so a skill present in both sources appears twice in the list.
                    var score = new Score
                    {
                        Skill = percentageScore.Key,
                        NumPossible = (int?) percentageScore.Value.NumPossible,
                        NumCorrect = (int?) percentageScore.Value.NumCorrect
                    };
                    if(percentageScore.Value.Responses != null)
                    {
                        var responses = new List<QuestionResponse>();
                        foreach(var response in percentageScore.Value.Responses)
                        {
                            // The AppVersion preference is read again for every response and
                            // stamped on each one.
                            responses.Add(new QuestionResponse
                                {
                                    AttemptNumber = response.AttemptNumber,
                                    QuestionNumber = response.QuestionNumber,
                                    ResponseNumber = response.Response,
                                    ProductVersion = _preferences.GetString("AppVersion")
                                });
                        }
                        // A non-null but empty response list is sent as null, the same as no
                        // responses.
                        score.QuestionResponses = responses.Any() ? responses : null;
                    }
                    scores.Add(score);
                }
            }
            if (_sequenceDataProvider.MasteryScores != null)
            {
                foreach(var masteryScore in _sequenceDataProvider.MasteryScores)
                {
                    scores.Add(new Score
                        {
                            Skill = masteryScore.Key,
                            Mastered = masteryScore.Value
                        });
                }
            }

            var activitySavedDatas = new List<ActivitySavedData>();
            if (_sequenceDataProvider.SavedData != null)
            {
                foreach (var savedData in _sequenceDataProvider.SavedData)
                {
                    activitySavedDatas.Add(new ActivitySavedData { Key = savedData.Key, Value = savedData.Value });
                }
            }

            // Scores and saved data become null when empty. With two percentage skills and one
            // mastery skill, Scores holds three entries; with none of either, it is null.
            return new CompletedActivityData
            {
                Activity = _sessionData.Activity,
                DataSetNum = _sessionData.DataSetNum,
                ElapsedTime = _sessionTimes.ActivityElapsedTime,
                Scores = scores.Any() ? scores : null,
                ActivitySavedDataCollection = activitySavedDatas.Any() ? activitySavedDatas : null,
                TestSectionInstance = _previousActivityData.TestResults
            };
        }
    }
}
