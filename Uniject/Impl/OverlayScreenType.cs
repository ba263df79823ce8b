namespace Uniject.Impl
{
    /// <summary>
    /// Which full-screen overlay to show. Default comes first, so it is the default value.
    /// </summary>
    public enum OverlayScreenType
    {
        Default,
        LoadingScreen,
        EndOfSession,
        EndOfSessionScreen,
        ImagineMuseumLoadingScreen
    }
}
