namespace Imagine.Activities.Newsbreak
{
    public partial class Newsbreak
    {
        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles:
        /// Begin is 0, the other is the interaction the state repeats while it waits for the learner.
        /// </summary>
        public enum Introduction
        {
            Begin,
            Be_Seated = 7
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles:
        /// Begin is 0, the other is the interaction the state repeats while it waits for the learner.
        /// </summary>
        public enum ReadArticle
        {
            Begin,
            Complete = 7
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles:
        /// Begin is 0, the other is the interaction the state repeats while it waits for the learner.
        /// </summary>
        public enum MainIdeaQuestion
        {
            Begin,
            AnswerAllQuestions = 5
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles:
        /// Begin is 0, the other is the interaction the state repeats while it waits for the learner.
        /// </summary>
        public enum FirstIncorrectAnswer
        {
            Begin,
            AnswerAllQuestions = 7
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles:
        /// Begin is 0, the other is the interaction the state repeats while it waits for the learner.
        /// </summary>
        public enum SecondIncorrectAnswer
        {
            Begin,
            ExplanationText = 4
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
