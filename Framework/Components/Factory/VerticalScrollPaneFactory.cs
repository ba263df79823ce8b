/*
 * Creates vertical scroll panes of a given width and height, each sharing the input controller and
 * rectangle factory supplied at construction. Sprites for the up and down buttons, the slider and
 * the scroll bar are optional. The overload that takes a color delegates to the basic one and then
 * sets the mask color on the result.
 */
#region

using System;
using Uniject;
using QuaviTix;
using Imagine.Framework.Components.Implementation;
using Imagine.Interface.Components;
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites;

#endregion

namespace Imagine.Framework.Components.Factory
{
    public class VerticalScrollPaneFactory : IVerticalScrollPaneFactory
    {
        protected readonly IInputController _input;

        protected readonly IRectangleFactory _rectangleFactory;

        public VerticalScrollPaneFactory(IInputController input, IRectangleFactory rectangleFactory)
        {
            // Both dependencies are checked here, so a null one fails when the factory is built
            // rather than at each Create call.
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            if (rectangleFactory == null)
            {
                throw new ArgumentNullException("rectangleFactory");
            }

            _input = input;
            _rectangleFactory = rectangleFactory;
        }

        public IVerticalScrollPane Create(double w, double h, ISprite up = null, ISprite down = null,
                                          ISprite slider = null, ISprite scrollBar = null, bool scaleSlider = false)
        {
            var scrollpane = new VerticalScrollPane(_input, _rectangleFactory, w, h, up, down, slider, scrollBar,
                                                    scaleSlider);
            return (scrollpane);
        }

        public IVerticalScrollPane Create(double w, double h, Color maskcol, ISprite up = null, ISprite down = null,
                                          ISprite slider = null, ISprite scrollBar = null, bool scaleSlider = false)
        {
            // The pane is fully built before its mask color is assigned, so it starts with
            // whatever mask color VerticalScrollPane sets by default.
            var scrollpane = Create(w, h, up, down, slider, scrollBar, scaleSlider);
            scrollpane.MaskColor = maskcol;
            return (scrollpane);
        }
    }
}
