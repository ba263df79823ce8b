namespace Imagine.Interface.Framework
{
    /// <summary>
    /// State ids for activity state attributes; each member is one state.
    /// </summary>
    public enum StateType
    {
        REWARD,
        WRONG_CHOPIT,
        RIGHT_CHOPIT,
        CHOOSE_PICMEANING,
        WRONG_WORD,
        CORRECT_WORD,
        PLAY_WORD,
        PAUSE,
        READ_PARAGRAPH,
        FILL_IN_BLANK,
        WRONG_PARAGRAPH,
        CORRECT_PARAGRAPH,
        REMINDER,
        ACTIVITY_COMPLETE,
        CHOPIT,
        INIT,
        WAITTILLDONE,
        Main,
        Correct,
        Incorrect,
        End,
        Intro
    }
}
