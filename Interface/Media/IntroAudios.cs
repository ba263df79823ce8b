namespace Imagine.Interface.Media
{
    /// <summary>
    /// Interactions of the introduction, in the order they run; interaction 0 comes first.
    /// </summary>
    public enum IntroAudios
    {
        InitializeIntroAudio = 0,
        IntroVideo,
        SetClockAudio,
        InstructLastClock,
        PlayInstructLastClock,
        InstructBeatTime,
        StopClockAndGo,
        InstructHowFast,
        InstructClickLetter,
        GoToNextState
    }
}
