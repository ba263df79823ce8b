namespace Imagine.Interface.Media
{
    /// <summary>
    /// Interactions that show the target letter, in the order they run.
    /// </summary>
    public enum ShowTargetAudios
    {
        Setup = 0,
        StartFlip,
        ClickInstruct,
        LetterCaseInstruct,
        LetterInstruct,
        StartTimer
    }
}
