namespace Imagine.Interface.Media
{
    /// <summary>
    /// Interactions shown when the activity completes without a server connection, in the order they run.
    /// </summary>
    public enum NoConnectionCompleteAudio
    {
        InitializeAudioGraphic = 0,
        SetGraphic,
        SaveStateDataPlayAudio
    }
}
