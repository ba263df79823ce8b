/*
 * Creates a microphone visualizer that draws a named graphic from a media set.
 */
using System.Runtime.InteropServices;
using Imagine.Interface.Enum;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Factory
{
    public interface IMicVisualizerFactory
    {
        /// <summary>
        /// The visualization type defaults to FREQUENCY through the Optional and
        /// DefaultParameterValue attributes; the graphic count and both offsets default to zero.
        /// </summary>
        IMicVisualizer Create(IGraphic visualizationGraphic, IMediaSet mediaSet, string visualizationGraphicMediaName, [Optional, DefaultParameterValue(VisualizationType.FREQUENCY)]  VisualizationType visualizationType, int numberOfGraphics = 0, double xOffset = 0, double yOffset = 0, ISprite parent = null, bool useFakeSampling = false);
    }
}
