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
        EverythingCleared,
        StartingPointDefined,
        EndPointDefined,
        LookForWords,
        Finished,
        NoLettersDrawn,
        // AlphabetAction's trace test starts, and starts each retrace, at NoLettersDrawn.
        Undo = NoLettersDrawn,
        Middle0 = NoLettersDrawn
    }
}
