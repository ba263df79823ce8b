namespace Imagine.Interface.Media
{
    /// <summary>
    /// How text is highlighted while its audio reads: Sync follows the audio's cue points word by
    /// word, ItemStarted highlights each item as its audio starts, Audio plays without highlight.
    /// </summary>
    public enum AudioHighlightOption
    {
        Sync,
        ItemStarted,
        Audio,
    }
}
