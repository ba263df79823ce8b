namespace Imagine.Interface.Framework
{
    /// <summary>
    /// State ids for activity state attributes; each member is one state.
    /// </summary>
    public enum ActivityStates
    {
        Intro,
        FirstQuestionInstruction,
        FirstQuestion2Instruction,
        Instruction,
        Correct,
        Final,
        QuestionSetup,
        MoveMonsterState,
        FirstIncorrect,
        SecondIncorrect,
        JumpState,
        RockState,
        ConfirmPlateState,
        PraiseDragState,
        IncorrectDragState,
        SecondIncorrectState,
        PresentTargetWords,
        PlayedForeverTargetWord,
        PlayStoryAnimation,
        SetupFirstPage,
        ReadingThroughBook,
        WordClicked,
        DragItemState,
        ForceMonsterState,
        MoveStageState,
        EndState,
        RewardScreenState,
        CommercialState,
        SetupState,
        TapMonsterState,
        Middle4,
        Undo,
        EverythingCleared,
        StartingPointDefined,
        EndPointDefined,
        LookForWords,
        Finished,
        Middle0,
        NoLettersDrawn
    }
}
