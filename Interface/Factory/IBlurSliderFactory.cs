/*
 * Builds a blur slider from a media set: an image and its location, three slider sprite names with
 * two locations, and a min-max integer range.
 */
using Imagine.Interface.Components;
using Imagine.Interface.Media;
using QuaviTix;

namespace Imagine.Interface.Factory
{
    public interface IBlurSliderFactory
    {
        IBlurSlider CreateWithMediaset( IMediaSet mediaSet, string imageName, Point imageLocation, string sliderName, string sliderBarName, string sliderBackgroundName, Point sliderLocation, Point sliderBarLocation, int rangeMin, int rangeMax);
    }
}
