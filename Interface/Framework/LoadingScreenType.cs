namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Which loading screen to show.
    /// </summary>
    public enum LoadingScreenType
    {
        TitleGameLaunch,
        ReceiveRewards,
        BuildKitchen,
        BuildMuseum,
        WirtEcld001Loader
    }
}
