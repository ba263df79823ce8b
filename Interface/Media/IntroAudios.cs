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
        InstructHowFast,
        InstructLastClock,
        PlayInstructLastClock,
        InstructBeatTime,
        StopClockAndGo,
        InstructClickLetter,
        GoToNextState
    }
}
