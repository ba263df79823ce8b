namespace Imagine.Activities.Test_PruebaDePalabras
{
	public partial class Test_PruebaDePalabras
	{
		/// <summary>
		/// The PruebaDePalabras state numbers (the activity's state constants).
		/// </summary>
		public static class StateType
		{
			public const int Intro = IntroState;
			public const int Main = MainAssessment;
			public const int Correct = CorrectState;
			public const int Incorrect = IncorrectState;
			public const int End = EndState;
		}
	}
}
