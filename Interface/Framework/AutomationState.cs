namespace Imagine.Interface.Framework
{
    /// <summary>
    /// State ids for automation test states; each member is one state. A test steps through its
    /// states by adding one (State++, or PreviousState() then State++ after a release), so each
    /// test's run of states has consecutive values; the runs of different tests overlap (one test's
    /// BeginLoop, after Start, is another's WhichPartFirst, and CreateAComic loops back by the
    /// literals 1 and 3).
    /// </summary>
    public enum AutomationState
    {
        Start = 0,

        // AffixAction: a wrong part in each column, then the check mark.
        WhichPartFirst = 1,
        ClickOnRightBase,
        ClickOnRightSufix,
        ClickOnCheckMark,
        TestSoundAction,
        // AffixAction: the right part in each column, the check mark, an action.
        ClickOnEachPart,
        ClickOnBasePart,
        ClickOnSufixPart,
        AfterEach,
        AfterWord,
        SaveStateTimer,
        ReplyVideo,
        LoopBackOnRewindReply,
        CheckReplyCount,
        VerifyFlow,
        MarkResult,
        QuitState,
        HighlightAction,
        AfterHighlight,

        // CreateAComic: the characters, the props, the bubbles, then the end.
        BeginLoop = 1,
        LoopIncrement,
        BeginLoop2,
        LoopIncrement2,
        SelectingProps,
        SelectingProps2,
        SelectingProps3,
        SelectingProps4,
        SelectingProps5,
        SelectingProps6,
        SelectingProps7,
        SelectingProps8,
        SelectingProps9,
        SelectingProps10,
        SelectingDistractor,
        FillingBubble1,
        FillingBubble2,
        FillingBubble3,
        // CreateAComic and DailyConversation2 end with these three.
        End,
        PostFinalResult,
        LetsGo,

        // Shared return points after a click or drag, and single states.
        BackUpState,
        OverrideMouseState,
        ButtonReleased,
        DraggingStopped,
        WrongAnswer,
        DataSetQuestion
    }
}
