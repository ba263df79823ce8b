namespace Imagine.Interface.Media
{
    /// <summary>
    /// Interactions of the review after an incorrect answer, in the order they run.
    /// </summary>
    public enum IncorrectReviewAudio
    {
        InstantiateAudiosGraphics = 0,
        SetIncorrectReview,
        UnhighlightClock,
        ReviewLoop,
        FlipTileAndWait,
        PlayCorrectTarget,
        ShowAnswerWait,
        BlackoutTile,
        GoToLoop
    }
}
