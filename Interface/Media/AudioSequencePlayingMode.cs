namespace Imagine.Interface.Media
{
    /// <summary>
    /// Why an audio sequence is played: a first play, a replay of the last instruction (in L1 or
    /// after a timeout), or a play limited to one language.
    /// </summary>
    public enum AudioSequencePlayingMode
    {
        Play,
        Replay,
        L1Replay,
        Timeout,
        PlayL1,
        PlayL2,
        PlayL1L2,
        PlayL2Only,
    }
}
