/*
 * Lists keys for localized loading, downloading, connecting, privacy and pause texts. Members take
 * implicit values from zero in declaration order, so inserting or reordering members changes the
 * number of every later key wherever those numbers are stored or compared.
 */
namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Keys of the localized strings shown on loading, splash and pause screens.
    /// </summary>
    public enum LanguageString
    {
        Loading,
        Version,
        Connecting,
        LoadingParameters,
        LoadingSounds,
        LoadingImages,
        LoadingAnimations,
        LoadingImagines,
        PrivacyPolicy,
        ImagineConnectionQualityCheckSpinnerMessage,
        LoadingData,
        DownloadingAudio,
        DownloadingImages,
        DownloadingVideo,
        DownloadingMedia,
        SplashScreenConnectingText,
        WelcomeScreenLoadingTextLoading,
        WelcomeScreenLoadingTextLoadingAudio,
        WelcomeScreenLoadingTextLoadingImages,
        WelcomeScreenLoadingTextLoadingVideo,
        WelcomeScreenLoadingTextLoadingMedia,
        Privacy,
        PauseScreenConnecting,
        LoadingDefault
    }
}
