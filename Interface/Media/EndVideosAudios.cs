namespace Imagine.Interface.Media
{
    /// <summary>
    /// Interactions of the dataset ending, in the order they run.
    /// </summary>
    public enum EndVideosAudios
    {
        InitializeFinalDatasetAudioVideos = 0,
        PlayVideoAndFinalAudio,
        DisposeFinalAudioAndHighlightClock,
        UnhighlightClockAndGoHome
    }
}
