/*
 * Builds an audio player from a media set using sprite names. The highlight and gray variant names
 * default to empty strings, the start location defaults to the default Point, and the timer
 * interval defaults to 500.
 */
using Imagine.Interface.Media;
using QuaviTix;

namespace Imagine.Interface.Factory
{
    public interface IAudioPlayerFactory
    {
        IAudioPlayer CreateWithMediaset( IMediaSet mediaSet, string audioName, string containerSpriteName, string sliderName, string sliderBackdropName, string playPauseButtonName, string playPauseHighlightButtonName, string sliderNameHi = "", string sliderBackdropNameHi = "", string playButtonNameHi = "", string pauseButtonNameHi = "", string sliderNameGray = "", string sliderBackdropNameGray = "", string playButtonNameGray = "", string pauseButtonNameGray = "", Point startLocation = new Point(), int timerInterval = 500);
    }
}
