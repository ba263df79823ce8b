namespace Imagine.Activities.Test_FixItUp
{
    public partial class Test_FixItUp
    {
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
