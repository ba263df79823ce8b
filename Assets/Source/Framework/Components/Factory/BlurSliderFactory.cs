/*
 * Checks the required media names, then builds a BlurSlider that draws its image and slider parts
 * from the given media set using this factory's graphic factory.
 */
using System;
using Imagine.Interface.Components;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Activities;
using QuaviTix;
using Imagine.Framework.Components.Implementation;

namespace Assets.Source.Framework.Components.Factory
{
    public class BlurSliderFactory : IBlurSliderFactory
    {
        /// <summary>
        /// Passed to every BlurSlider this factory creates.
        /// </summary>
        protected readonly IGraphicFactory GraphicFactory;

        public BlurSliderFactory(IGraphicFactory graphicFactory)
        {
            GraphicFactory = graphicFactory;
        }

        public IBlurSlider CreateWithMediaset(
            IMediaSet mediaSet,
            string imageName,
            Point imageLocation,
            string sliderName,
            string sliderBarName,
            string sliderBackgroundName,
            Point sliderLocation,
            Point sliderBarLocation,
            int rangeMin,
            int rangeMax)
        {
            // Only the media set and three of the four names are checked here; sliderBarName and
            // the two range values reach BlurSlider as given.
            if (mediaSet == null ||
                    string.IsNullOrEmpty(imageName) ||
                    string.IsNullOrEmpty(sliderName) ||
                    string.IsNullOrEmpty(sliderBackgroundName))
            {
                throw new ArgumentException("The MediaSet and all media names must be non-null and non-empty to use this factory method.");
            }

            // Load up the components we need.
            return new BlurSlider(mediaSet, GraphicFactory, imageName, imageLocation, sliderName, sliderBarName, sliderBackgroundName, sliderLocation, sliderBarLocation, rangeMin, rangeMax);
        }

    }
}
