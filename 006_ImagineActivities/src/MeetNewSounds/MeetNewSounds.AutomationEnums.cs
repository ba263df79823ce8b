namespace Imagine.Activities.MeetNewSounds
{
	public partial class MeetNewSounds
	{
		/// <summary>
		/// The values are the activity's interaction numbers within the state the test handles;
		/// they are not recorded in the activity, so they are numbered in the order the test handles them.
		/// </summary>
		public static class MeetNewSounds2_States
		{
			public const int InListen = 1;
			public const int WaitForWordComplete = 2;
		}

		/// <summary>
		/// The values are the activity's interaction numbers within the state the test handles;
		/// they are not recorded in the activity, so they are numbered in the order the test handles them.
		/// </summary>
		public static class MeetNewSounds5_States
		{
			public const int WaitForExploration = 1;
			public const int WaitForExplorationComplete = 2;
		}

		/// <summary>
		/// The values are the activity's interaction numbers within the state the test handles;
		/// they are not recorded in the activity, so they are numbered in the order the test handles them.
		/// </summary>
		public static class MeetNewSounds6_States
		{
			public const int Fade = 1;
		}

		/// <summary>
		/// The values are the activity's interaction numbers within the state the test handles;
		/// they are not recorded in the activity, so they are numbered in the order the test handles them.
		/// </summary>
		public static class MeetNewSounds7_States
		{
			public const int WaitForInCorrectAnswer = 1;
		}

		/// <summary>
		/// The values are the activity's interaction numbers within the state the test handles;
		/// they are not recorded in the activity, so they are numbered in the order the test handles them.
		/// </summary>
		public static class MeetNewSounds8_States
		{
			public const int RewardComplete = 1;
		}
	}
}
