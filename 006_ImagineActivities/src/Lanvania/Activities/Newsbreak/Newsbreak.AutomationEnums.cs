namespace Imagine.Activities.Newsbreak
{
    public partial class Newsbreak
    {
        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum Introduction
        {
            Begin,
            Be_Seated
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum ReadArticle
        {
            Begin,
            Complete
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum MainIdeaQuestion
        {
            Begin,
            AnswerAllQuestions
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum FirstIncorrectAnswer
        {
            Begin,
            AnswerAllQuestions
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum SecondIncorrectAnswer
        {
            Begin,
            ExplanationText
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum FinalFlow
        {
            VerifyFlowAtEnd,
            Log,
            Post,
            End
        }

        /// <summary>
        /// Which answer choice to pick.
        /// </summary>
        public enum ChoiceIndex
        {
            Correct,
            First_Incorrect,
            Second_Incorrect
        }

        /// <summary>
        /// The activity's states, as the automation test names them.
        /// </summary>
        public enum StateIndex
        {
            Experience_Reading = Newsbreak.IntroductionState,
            Read_Article = Newsbreak.ReadArticleState,
            Main_Idea_Question = Newsbreak.MainIdeaQuestionState,
            Correct_answer = Newsbreak.CorrectAnswerState,
            First_Incorrect_answer = Newsbreak.FirstIncorrectAnswerState,
            Second_Incorrect_answer = Newsbreak.SecondIncorrectAnswerState,
            Experience_the_Rest = Newsbreak.LetsGoState
        }
    }
}
