/*
 * Creates falling-items components that differ only in which foreground source is handed to
 * FallingItemsComponent: the graphic factory, the text factory, or neither. The collaborators are
 * injected once through the constructor and shared by every component the factory returns, while
 * each create call builds a new component. The nested FallingItemsComponentForTestFactory repeats
 * the same fields, constructor and methods, and it also builds plain FallingItemsComponent
 * instances.
 */
using System;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;

using QuaviTix;
using QuaviTix.Tasks;
using Imagine.Framework.Components.Implementation;


namespace Imagine.Framework.Components.Factory
{
    public class FallingItemsComponentFactory : IFallingItemsComponentFactory
    {
        protected const String DefualtMediaSet = "VowelDrop";

        protected readonly IRectangleFactory RectFactory;
        protected readonly IGraphicFactory GraphicFactory;
		protected readonly ITextFactory TextFactory;
        protected readonly IAnimationFactory AnimationFactory;
        protected readonly IRandomFactory RandomFactory;
		protected readonly IActivityTimerFactory TimerFactory;
		protected readonly IMediaSetFactory MediaSetFactory;

        /// <summary>
        /// Stores the injected factories, so every component built here gets the same timer,
        /// animation, random and rectangle factory instances.
        /// </summary>
        public FallingItemsComponentFactory(IRectangleFactory rectangleFactory, IGraphicFactory graphicFactory, ITextFactory textFactory, IAnimationFactory animationFactory, IButtonFactory buttonFactory, IMediaSetFactory mediaSetFactory, IRandomFactory randomFactory, IActivityTimerFactory timerFactory)
        {
            RectFactory = rectangleFactory;
            GraphicFactory = graphicFactory;
			TextFactory = textFactory;
            AnimationFactory = animationFactory;
            RandomFactory = randomFactory;
			TimerFactory = timerFactory;
			MediaSetFactory = mediaSetFactory;
        }

        /// <summary>
        /// Passes GraphicFactory as the foreground source, which selects the FallingItemsComponent
        /// constructor overload that takes a graphic factory.
        /// </summary>
        public IFallingItemsComponent CreateWithGraphicForeground()
        {
            FallingItemsComponent t = new FallingItemsComponent(TimerFactory, AnimationFactory, RandomFactory, GraphicFactory, RectFactory);

            return t;
        }

        /// <summary>
        /// Same as CreateWithGraphicForeground, but it passes TextFactory, so the overload that
        /// takes a text factory is chosen.
        /// </summary>
        public IFallingItemsComponent CreateWithTextForeground()
        {
            FallingItemsComponent t = new FallingItemsComponent(TimerFactory, AnimationFactory, RandomFactory, TextFactory, RectFactory);

            return t;
        }

        /// <summary>
        /// Calls the four-argument overload with no graphic or text factory; the other arguments
        /// are the same as in the two methods above.
        /// </summary>
        public IFallingItemsComponent CreateWithAnimationForeground()
        {
            FallingItemsComponent t = new FallingItemsComponent(TimerFactory, AnimationFactory, RandomFactory, RectFactory);

            return t;
        }

        /// <summary>
        /// Nested inside FallingItemsComponentFactory, so code outside reaches it through that
        /// class's name. Its methods build the same FallingItemsComponent type as the outer
        /// factory, not a separate test type.
        /// </summary>
        public class FallingItemsComponentForTestFactory : IFallingItemsComponentFactory
        {
            protected const String DefualtMediaSet = "VowelDrop";

            protected readonly IRectangleFactory RectFactory;
            protected readonly IGraphicFactory GraphicFactory;
			protected readonly ITextFactory TextFactory;
            protected readonly IAnimationFactory AnimationFactory;
            protected readonly IRandomFactory RandomFactory;
			protected readonly IActivityTimerFactory TimerFactory;
			protected readonly IMediaSetFactory MediaSetFactory;

            /// <summary>
            /// Same wiring as the outer constructor; each factory type has its own fields, so an
            /// instance of one holds no references from an instance of the other.
            /// </summary>
            public FallingItemsComponentForTestFactory(IRectangleFactory rectangleFactory, IGraphicFactory graphicFactory, ITextFactory textFactory, IAnimationFactory animationFactory, IButtonFactory buttonFactory, IMediaSetFactory mediaSetFactory, IRandomFactory randomFactory, IActivityTimerFactory timerFactory)
            {
                RectFactory = rectangleFactory;
                GraphicFactory = graphicFactory;
				TextFactory = textFactory;
                AnimationFactory = animationFactory;
                RandomFactory = randomFactory;
				TimerFactory = timerFactory;
				MediaSetFactory = mediaSetFactory;
            }

            public IFallingItemsComponent CreateWithGraphicForeground()
            {
                FallingItemsComponent t = new FallingItemsComponent(TimerFactory, AnimationFactory, RandomFactory, GraphicFactory, RectFactory);

                return t;
            }

            public IFallingItemsComponent CreateWithTextForeground()
            {
                FallingItemsComponent t = new FallingItemsComponent(TimerFactory, AnimationFactory, RandomFactory, TextFactory, RectFactory);

                return t;
            }

            public IFallingItemsComponent CreateWithAnimationForeground()
            {
                FallingItemsComponent t = new FallingItemsComponent(TimerFactory, AnimationFactory, RandomFactory, RectFactory);

                return t;
            }
        }
    }
}
