/*
 * Names the activity's states for automation by aliasing each member to the activity's state
 * constant, so a member's integer value is the state number itself.
 */
namespace Imagine.Activities.GoForTheGold
{
	public partial class GoForTheGold
	{
		/// <summary>
		/// The activity's states, as the automation test names them.
		/// </summary>
		public enum EnumStates
		{
			IntroVideo = GoForTheGold.IntroVideo,
			InitializeQuestions = GoForTheGold.InitializeQuestions,
			Questions = GoForTheGold.Questions,
			Incorrect = GoForTheGold.Incorrect,
			SecondIncorrect = GoForTheGold.SecondIncorrect,
			VideoQuestion = GoForTheGold.VideoQuestion,
			ReplayCloze = GoForTheGold.ReplayCloze,
			Correct = GoForTheGold.Correct,
			/// <summary>
			/// IntroToGameMechanics takes the value of CharacterSelectionDecision; here the enum
			/// name and the constant name differ.
			/// </summary>
			IntroToGameMechanics = GoForTheGold.CharacterSelectionDecision,
			SelectCharacter = GoForTheGold.SelectCharacter,
			FinishSelectCharacter = GoForTheGold.FinishSelectCharacter,
			InitializeCharacter = GoForTheGold.InitializeCharacter,
			GameLoop = GoForTheGold.GameLoop,
			Portal = GoForTheGold.Portal,
			Death = GoForTheGold.Death,
			GameOver = GoForTheGold.GameOver,
			MapTransition = GoForTheGold.MapTransition,
			FinishActivity = GoForTheGold.FinishActivity
		}
	}
}
