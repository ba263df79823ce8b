/*
 * Converts the percentage scores, mastery scores and saved key/value pairs of a sequence data
 * provider into one CompletedActivityData. Any collection that ends up empty is sent as null
 * rather than as an empty array. Mastery responses come from a second dictionary, looked up by
 * skill name.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Business.Model;
using Imagine.Interface.Framework;

namespace Imagine.Framework.ServerCommunication
{
	/// <summary>
	/// Builds the older completed-activity form (Imagine.Business.Model) from the scores and saved
	/// data the activity left in the sequence data provider, as CompletedActivityDataBuilder does
	/// for the newer wire form. The caller sets the elapsed time and skipped type.
	/// </summary>
	public static class SequenceDataProviderExtensions
	{
		public static CompletedActivityData ToLegacyCompletedActivityData(this ISequenceDataProvider sequenceDataProvider)
		{
			var percentageDatas = new List<PercentageData>();
			// A null collection is treated as empty, so its part of the result ends as null.
			if (sequenceDataProvider.PercentageScores != null)
			{
				foreach (var percentageScore in sequenceDataProvider.PercentageScores)
				{
					// The counts are cast to short, which wraps silently above 32767 in the
					// default unchecked context; for example, 40000 becomes -25536.
					percentageDatas.Add(new PercentageData
					{
						SkillName = percentageScore.Key,
						NumCorrect = (short) percentageScore.Value.NumCorrect,
						NumPossible = (short) percentageScore.Value.NumPossible,
						Responses = ToResponseData(percentageScore.Value.Responses)
					});
				}
			}

			var masteryDatas = new List<MasteryData>();
			if (sequenceDataProvider.MasteryScores != null)
			{
				foreach (var masteryScore in sequenceDataProvider.MasteryScores)
				{
					// Responses are attached only when MasteryScoresWithResponseData holds the
					// same skill key; otherwise they stay null.
					ActivityMasteryData withResponses = null;
					if (sequenceDataProvider.MasteryScoresWithResponseData != null)
						sequenceDataProvider.MasteryScoresWithResponseData.TryGetValue(masteryScore.Key, out withResponses);

					masteryDatas.Add(new MasteryData
					{
						SkillName = masteryScore.Key,
						Mastered = masteryScore.Value,
						Responses = withResponses != null ? ToResponseData(withResponses.Responses) : null
					});
				}
			}

			var activitySavedDatas = new List<ActivitySavedData>();
			if (sequenceDataProvider.SavedData != null)
			{
				foreach (var savedData in sequenceDataProvider.SavedData)
				{
					activitySavedDatas.Add(new ActivitySavedData { Key = savedData.Key, Value = savedData.Value });
				}
			}

			// Each Any() check turns an empty list into null, so the result carries no zero-length
			// arrays.
			return new CompletedActivityData
			{
				ScoringData = new ScoringData
				{
					PercentageDataCollection = percentageDatas.Any() ? percentageDatas.ToArray() : null,
					MasteryDataCollection = masteryDatas.Any() ? masteryDatas.ToArray() : null,
					// -1 when not running test strategies.
					OverrideCorrectCount = -1
				},
				ActivitySavedDataCollection = activitySavedDatas.Any() ? activitySavedDatas.ToArray() : null
			};
		}

		private static ResponseData[] ToResponseData(List<ActivityQuestionInfo> responses)
		{
			// Null and empty response lists both map to null, matching the collection fields
			// above.
			if (responses == null || responses.Count == 0)
				return null;
			// Each response converts itself through its own ToResponseData, in list order.
			return responses.Select(response => response.ToResponseData()).ToArray();
		}
	}
}
