namespace Imagine.Activities.Test_FixItUp
{
    public partial class Test_FixItUp
    {
        /// <summary>
        /// The FixItUp state numbers (the activity's state constants) and the reward screen.
        /// </summary>
        public static class StateType
        {
            public const int CHOPIT = ChopIt;
            public const int WRONG_CHOPIT = WrongChop;
            public const int RIGHT_CHOPIT = RightChop;
            public const int CHOOSE_PICMEANING = Meaning;
            public const int WRONG_WORD = WrongWord;
            public const int CORRECT_WORD = CorrectWord;
            public const int PLAY_WORD = PlayWord;
            public const int PAUSE = Pause;
            public const int READ_PARAGRAPH = ReadParagraph;
            public const int FILL_IN_BLANK = FillInTheBlank;
            public const int WRONG_PARAGRAPH = WrongParagraph;
            public const int CORRECT_PARAGRAPH = CorrectParagraph;
            public const int REMINDER = Reminder;
            public const int ACTIVITY_COMPLETE = ActivityCompleteState;
            public const int REWARD = RewardScreenStateNumber;
        }

        /// <summary>
        /// Steps of ProcessPage, kept in _automation.State. Several steps move on with State++
        /// (directly, or after a release that returns to the step that started it), so the order
        /// is the run order: the wrong bullet, the right bullet, the wrong and right affix, the
        /// blanks, the paragraph drags, then validation and posting. The three release steps come
        /// last.
        /// </summary>
        public enum autoState
        {
            GettingBullets,
            IncorrectBullet,
            Correct,
            GetIncorrectAffix,
            GetCorrectAffix,
            ClickOnAffix,
            GetBlank,
            SettleTIme,
            GetParagraphInputs,
            StartDrag,
            NextWord,
            CheckWords,
            Transition,
            Validated,
            CorrectParagraph,
            VerifyingData,
            Posting,
            Going,
            Waiting,
            Replaying,
            Dragging,
            DroppingInput,
            DraggingX,
        }
    }
}
