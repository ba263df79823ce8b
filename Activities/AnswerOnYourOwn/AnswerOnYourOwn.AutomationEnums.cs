/*
 * Maps the names the automation tests use onto the activity's own state constants. Each member's
 * value is exactly the activity's state number, so a cast between the enum and int needs no lookup
 * table.
 */
namespace Imagine.Activities.AnswerOnYourOwn
{
    public partial class AnswerOnYourOwn
    {
        /// <summary>
        /// The activity's states, as the automation test names them.
        /// </summary>
        public enum AnswerOnYourOwnStates
        {
            /// <summary>
            /// Each member aliases a constant of the class, so the enum follows any change to that
            /// constant. C# allows two members to share a value, which would happen if two of these
            /// constants were equal.
            /// </summary>
            SplashState = AnswerOnYourOwn.INTRO_STATE,
            State10 = AnswerOnYourOwn.INTRODUCE_QUESTIONS_BEGINNING_STATE,
            State11 = AnswerOnYourOwn.INTRODUCE_QUESTIONS_READ_QUESTIONS_STATE,
            State12 = AnswerOnYourOwn.INTRODUCE_QUESTIONS_INSTRUCTIONS_STATE,
            /// <summary>
            /// ReadFirstSentenceState takes the value of the introduce-questions end state; it is
            /// not a separate state.
            /// </summary>
            ReadFirstSentenceState = AnswerOnYourOwn.INTRODUCE_QUESTIONS_END_STATE,
            CorrectAnswerState = AnswerOnYourOwn.CORRECT_STATE,
            FirstIncorrectAnswerState = AnswerOnYourOwn.FIRST_INCORRECT_START_STATE,
            FirstIncorrectAnswerStateEnd = AnswerOnYourOwn.FIRST_INCORRECT_END_STATE,
            SecondIncorrectAnswerState = AnswerOnYourOwn.SECOND_INCORRECT_STATE,
            SentenceFeedbackState = AnswerOnYourOwn.SENTENCE_FEEDBACK_START_STATE,
            SentenceFeedbackState2 = AnswerOnYourOwn.SENTENCE_CLOSE_ONE_FEEDBACK_STATE,
            SentenceFeedbackState3 = AnswerOnYourOwn.SENTENCE_TURN_TO_SECOND_STATE,
            SentenceFeedbackState4 = AnswerOnYourOwn.SENTENCE_TURN_BACK_TO_FIRST_STATE,
            SentenceFeedbackState5 = AnswerOnYourOwn.SENTENCE_CLOSE_TWO_FEEDBACKS_STATE,
            WordFeedback = AnswerOnYourOwn.WORDS_FEEDBACK_START_STATE,
            WordFeedback2 = AnswerOnYourOwn.WORDS_FEEDBACK_END_STATE,
            GraphicFeedback = AnswerOnYourOwn.GRAPHIC_FEEDBACK_START_STATE,
            GraphicFeedback2 = AnswerOnYourOwn.GRAPHIC_FEEDBACK_END_STATE,
            /// <summary>
            /// State80 and State90 are only names; their values come from FINISH_STATE and
            /// FLASH_TIME_OUT_STATE, not from the digits in the names.
            /// </summary>
            State80 = AnswerOnYourOwn.FINISH_STATE,
            State90 = AnswerOnYourOwn.FLASH_TIME_OUT_STATE
        }

        /// <summary>
        /// Holds the reward screen's number, RewardScreenStateNumber, apart from the activity's own
        /// state constants listed above.
        /// </summary>
        public enum SpecialStates
        {
            RewardScreenState = RewardScreenStateNumber
        }
    }
}
