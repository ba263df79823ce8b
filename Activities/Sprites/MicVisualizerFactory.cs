/*
 * Creates microphone visualizer sprites by combining the caller's graphic and media settings with
 * dependencies fixed at construction. The constructor hands the common sprite services to the base
 * factory and keeps the rectangle controller factory, the graphic factory and the microphone for
 * Create, which forwards them along with a newly made rectangle controller. This factory does not
 * register the visualizers it creates with the pause manager.
 */
using Imagine.Activities.Media;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using System.Runtime.InteropServices;
using Uniject.ActivityFramework;
using Uniject.Impl;
using UnityEngine;

namespace Imagine.Activities.Sprites
{
    /// <summary>
    /// Builds microphone visualizers that share one microphone instance.
    /// </summary>
    public class MicVisualizerFactory : SpriteFactoryBase, IMicVisualizerFactory
    {
        protected readonly IRectangleControllerFactory _rectangleControllerFactory;
        protected readonly GraphicFactory _graphicFactory;
        protected readonly IMicrophone _microphone;

        public MicVisualizerFactory(SpriteDependencies spriteDependencies, LayoutManager layoutManager,
            IRectangleControllerFactory rectangleControllerFactory, GraphicFactory graphicFactory,
            StateManager stateManager, TweenFactory tweenFactory, IMicrophone microphone, PauseManager pauseManager) : 
            base(spriteDependencies, layoutManager, tweenFactory, stateManager, pauseManager)
        {
            _rectangleControllerFactory = rectangleControllerFactory;
            _graphicFactory = graphicFactory;
            _microphone = microphone;
        }

        /// <summary>
        /// The attributes give visualizationType a default of FREQUENCY, so callers may omit it.
        /// numberOfGraphics and both offsets default to 0.
        /// </summary>
        public IMicVisualizer Create(IGraphic visualizationGraphic,
                                     IMediaSet mediaSet, string visualizationGraphicMediaName, [Optional, DefaultParameterValue(VisualizationType.FREQUENCY)]  VisualizationType visualizationType, int numberOfGraphics = 0, double xOffset = 0, double yOffset = 0, ISprite parent = null,
                                     bool useFakeSampling = false)

        {
            // Each call gets its own rectangle controller, while the graphic factory, managers and
            // microphone are the same objects for every visualizer. The unsigned constant 2 goes
            // to every visualizer, and callers cannot change it.
            return new MicVisualizer(visualizationGraphic, mediaSet, visualizationGraphicMediaName, visualizationType,
                _rectangleControllerFactory.Create(), _graphicFactory, StateManager, LayoutManager, 
                TweenFactory, _microphone, numberOfGraphics, xOffset, yOffset, parent, 2u, useFakeSampling);
        }
    }
}
