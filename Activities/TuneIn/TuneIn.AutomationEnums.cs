/*
 * Gives automation an enum whose members share the names and values of the activity's state
 * constants, from setup through the correct and incorrect answer states, so a member cast to int
 * is the activity's state number.
 */
namespace Imagine.Activities.TuneIn
{
    public partial class TuneIn
    {
        /// <summary>
        /// The activity's states, as the automation test names them.
        /// </summary>
        public enum StateValues
        {
            SetupState = TuneIn.SetupState,
            IntroState = TuneIn.IntroState,
            ListenState = TuneIn.ListenState,
            SetupQuestionState = TuneIn.SetupQuestionState,
            QuestionState = TuneIn.QuestionState,
            WaitForInputState = TuneIn.WaitForInputState,
            CorrectAnswerState = TuneIn.CorrectAnswerState,
            FirstIncorrectState = TuneIn.FirstIncorrectState,
            SecondIncorrectState = TuneIn.SecondIncorrectState
        }
    }
}
