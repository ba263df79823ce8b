/*
 * Gives automation numbered, ordered names for the activity's ten states. Each member aliases the
 * activity's state constant, so its value is that state's number.
 */
namespace Imagine.Activities.HowToReadAStory
{
	public partial class HowToReadAStory
	{
		/// <summary>
		/// The activity's states, as the automation test names them.
		/// </summary>
		public enum HowToReadAStoryStates
		{
			State1_Intro = HowToReadAStory.SetupAndIntroState,
			State2_WordTutorial = HowToReadAStory.ClickWordTutorialState,
			State3_ClickWord = HowToReadAStory.ClickHereWordInstructionState,
			State4_ClickedWord = HowToReadAStory.ClickedWordState,
			State5_EndOfClickingWords = HowToReadAStory.EndOfClickWordState,
			State6_RolloverTutorial = HowToReadAStory.RolloverTutorialState,
			/// <summary>
			/// State7_McLean takes the value of ClickHereRolloverInstructionState; its suffix does
			/// not match the constant's name.
			/// </summary>
			State7_McLean = HowToReadAStory.ClickHereRolloverInstructionState,
			State8_RolloverClicked = HowToReadAStory.ClickedRolloverState,
			State9_RolloverEnd = HowToReadAStory.EndOfRolloverState,
			State10_End = HowToReadAStory.EndingState
		}
	}
}
