namespace Imagine.Interface.Framework
{
    /// <summary>
    /// State ids for activity state attributes; each member is one state.
    /// </summary>
    public enum ActivityState
    {
        TUTORIALTABLET,
        SENTENCE,
        SPELLING,
        TUTORIALDESKTOP,
        ChallengeAnswerIncorrect,
        Drop,
        CHECKSPELLING,
        GAME,
        INCORRECTWORD,
        SECONDINCORRECTWORD,
        FINALE,
        FirstJump,
        EnterPrompt,
        Drag,
        Challenge,
        DraggedCorrect,
        FinalReward,
        SecondIncorrect,
        DisplayNewWord,
        EndActivity,
        ActivitySetup,
        Demo,
        SetupQuestion,
        Question,
        WaitForUser,
        Correct,
        FirstIncorrect,
        AdvanceWhenChoiceSelected,
        INTRODUCTION,
        GAMESCOREDGOAL,
        FORCECORRECT,
        INCORRECTSPELLING,
        ADDTIME,
        CORRECTWORD,
        CORRECTSPELLING,
        RewardScreenState
    }
}
