namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Whether the client is waiting and for what. NotWaiting, ExpectedButShortly and ExpectedButIndefinite rate an expected wait; InGame, Downloading, CriticalError and Completed say what the state manager is doing.
    /// </summary>
    public enum WaitState
    {
        NotWaiting,
        ExpectedButShortly,
        ExpectedButIndefinite,
        InGame,
        Downloading,
        CriticalError,
        Completed
    }
}
