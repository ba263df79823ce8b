namespace Imagine.Activities.Test_SyllableDrop
{
	public partial class Test_SyllableDrop
	{
		/// <summary>
		/// The SyllableDrop state numbers (the activity's *State constants) and the reward screen.
		/// </summary>
		public static class ActivityStates
		{
			public const int Intro = IntroState;
			public const int QuestionSetup = QuestionSetupState;
			public const int FirstQuestionInstruction = FirstQuestionInstructionState;
			public const int FirstQuestion2Instruction = FirstQuestionInstruction2State;
			public const int Instruction = InstructionState;
			public const int Correct = CorrectState;
			public const int FirstIncorrect = FirstIncorrectState;
			public const int SecondIncorrect = SecondIncorrectState;
			public const int Final = FinalState;
			public const int RewardScreenState = RewardScreenStateNumber;
		}

		/// <summary>
		/// First is the first interaction of a state; the reward screen hands back to the
		/// automation on interaction 43, as in the other tests.
		/// </summary>
		public enum ActivityInteractions
		{
			First = 0,
			RewardScreenInteraction = 43,
		}
	}
}
