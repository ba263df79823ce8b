namespace Imagine.Interface.Media
{
    /// <summary>
    /// State numbers of the recording activity, from 1 in the order the states run.
    /// </summary>
    public enum BeARecordingArtistState
    {
        INITIALIZE = 1,
        PLAY_SONG,
        PREPARE_TO_RECORD,
        RECORD,
        END_RECORD,
        RECORDING_PLAYS,
        REWARD
    }
}
