/*
 * Gives automation names for the activity's states by aliasing the activity's *_State constants,
 * with the reward screen's number added at the end. Every member's value is therefore the
 * activity's own state number.
 */
namespace Imagine.Activities.StopTheTimeBugs
{
	public partial class StopTheTimeBugs
	{
		/// <summary>
		/// The activity's states, as the automation test names them.
		/// </summary>
		public enum StateTypes
		{
			Intro = StopTheTimeBugs.Intro_State,
			AnswerQuestions = StopTheTimeBugs.AnswerQuestions_State,
			BeginNewQuestion = StopTheTimeBugs.BeginNewQuestion_State,
			CorrectGeneral = StopTheTimeBugs.CorrectAnswerGeneral_State,
			/// <summary>
			/// Correct answers have a general state, one state each for modes 1 to 3, and a shared
			/// end state.
			/// </summary>
			CorrectMode1 = StopTheTimeBugs.CorrectAnswerMode1_State,
			CorrectMode2 = StopTheTimeBugs.CorrectAnswerMode2_State,
			CorrectMode3 = StopTheTimeBugs.CorrectAnswerMode3_State,
			CorrectEndState = StopTheTimeBugs.CorrectAnswerGeneralEnd_State,
			Incorrect = StopTheTimeBugs.IncorrectAnswerGeneral_State,
			IncorrectReviewGeneral = StopTheTimeBugs.ReviewOfIncorrectsGeneral_State,
			IncorrectReviewMode1 = StopTheTimeBugs.ReviewOfIncorrectsMode1_State,
			/// <summary>
			/// The mode 1 review splits into enabling and clicking the left and right columns,
			/// while modes 2 and 3 each have a single list-item-clicked state.
			/// </summary>
			LeftColumnEnabled = StopTheTimeBugs.LeftColumnEnabledMode1_State,
			LeftColumnClicked = StopTheTimeBugs.LeftColumnClickedMode1_State,
			RightColumnEnabled = StopTheTimeBugs.RightColumnEnabledMode1_State,
			RightColumnClicked = StopTheTimeBugs.RightColumnClickedMode1_State,
			IncorrectReviewMode2 = StopTheTimeBugs.ReviewOfIncorrectsMode2_State,
			ListItemClickedMode2 = StopTheTimeBugs.ListItemClickedMode2_State,
			IncorrectReviewMode3 = StopTheTimeBugs.ReviewOfIncorrectsMode3_State,
			ListItemClickedMode3 = StopTheTimeBugs.ListItemClickedMode3_State,
			CorrectFeedback = StopTheTimeBugs.CorrectFeedback_State,
			LetsGoState = StopTheTimeBugs.LetsGo_State,
			/// <summary>
			/// The reward screen's value comes from RewardScreenStateNumber, not from one of the
			/// StopTheTimeBugs *_State constants.
			/// </summary>
			RewardScreenState = RewardScreenStateNumber
		}
	}
}
