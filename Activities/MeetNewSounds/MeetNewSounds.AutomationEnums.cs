namespace Imagine.Activities.MeetNewSounds
{
	public partial class MeetNewSounds
	{
		/// <summary>
		/// The values are the interaction numbers of DiscoverAndMeetSimilarSounds' states the test
		/// handles (the last of each is the one the state repeats while it waits for the learner).
		/// </summary>
		public static class MeetNewSounds2_States
		{
			public const int InListen = 204;
			public const int WaitForWordComplete = 205;
		}

		/// <summary>
		/// The values are the interaction numbers of DiscoverAndMeetSimilarSounds' states the test
		/// handles (the last of each is the one the state repeats while it waits for the learner).
		/// </summary>
		public static class MeetNewSounds5_States
		{
			public const int WaitForExploration = 200;
			public const int WaitForExplorationComplete = 201;
		}

		/// <summary>
		/// The values are the interaction numbers of DiscoverAndMeetSimilarSounds' states the test
		/// handles (the last of each is the one the state repeats while it waits for the learner).
		/// </summary>
		public static class MeetNewSounds6_States
		{
			public const int Fade = 4;
		}

		/// <summary>
		/// The values are the interaction numbers of DiscoverAndMeetSimilarSounds' states the test
		/// handles (the last of each is the one the state repeats while it waits for the learner).
		/// </summary>
		public static class MeetNewSounds7_States
		{
			public const int WaitForInCorrectAnswer = 2;
		}

		/// <summary>
		/// The values are the interaction numbers of DiscoverAndMeetSimilarSounds' states the test
		/// handles (the last of each is the one the state repeats while it waits for the learner).
		/// </summary>
		public static class MeetNewSounds8_States
		{
			public const int RewardComplete = 3;
		}
	}
}
