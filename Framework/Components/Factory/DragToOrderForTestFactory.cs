/*
 * Mirrors DragToOrderFactory but builds DragToOrderForTest components and does all its work
 * synchronously. Create blocks on the media set lookup, builds the component on the calling thread
 * and returns it inside an already-completed task, so anyone waiting on the TaskWaitEvent sees it
 * finished at once. CreateWithMediaset matches the non-test version except for the type it builds.
 */
using System;
using System.Collections.Generic;

using QuaviTix;
using QuaviTix.Tasks;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Framework.Components.Implementation;
using Imagine.Interface.Framework;

namespace Imagine.Framework.Components.Factory
{
    public class DragToOrderForTestFactory : IDragToOrderFactory
    {
        #region Constants

        protected const String DefaultMediaSet = "Component_DragToOrder";


        #endregion

        #region Members
		protected readonly IGraphicFactory GraphicFactory;
        protected readonly IMediaSetFactory MediaSetFactory;
		protected readonly ITextFactory TextFactory;
		protected readonly IRectangleFactory RectangleFactory;

		#endregion

        public DragToOrderForTestFactory(IGraphicFactory graphicFactory, IRectangleFactory rectangleFactory, ITextFactory textFactory, IMediaSetFactory mediaSetFactory)
        {
            GraphicFactory = graphicFactory;
			RectangleFactory = rectangleFactory;
			TextFactory = textFactory;
            MediaSetFactory = mediaSetFactory;
        }
		
		#region IDragToOrderFactory implementation

        public TaskWaitEvent<IDragToOrder> Create(List<StringOrderPair> stringOrderPairs, Point location, double width, double fontSize = 24, FontFamily fontFamily = FontFamily.Default)
        {
            // Reading Result blocks until the lookup for "Component_DragToOrder" finishes; if the
            // lookup faults, an AggregateException is thrown from Create itself rather than
            // carried in the returned task.
            IMediaSet mediaSet = MediaSetFactory.LookupMedia(DefaultMediaSet).Result;
            // Task.FromResult gives an already-completed task, which keeps the same return shape
            // as the asynchronous factory.
            return new TaskWaitEvent<IDragToOrder>(Task.FromResult<IDragToOrder>(new DragToOrderForTest(GraphicFactory, RectangleFactory, TextFactory, stringOrderPairs, mediaSet, location, width, "CorrectMark", "IncorrectMark", fontSize, fontFamily)));
        }

        public IDragToOrder CreateWithMediaset(IMediaSet mediaSet, String correctMarkName, String incorrectMarkName, List<StringOrderPair> stringOrderPairs, Point location, Double width, double fontSize = 24, FontFamily fontFamily = FontFamily.Default)
        {
            // Same guard as the non-test factory: a null set, or a null or empty mark name, throws
            // ArgumentException and nothing is constructed.
            if (mediaSet == null || String.IsNullOrEmpty(correctMarkName) || String.IsNullOrEmpty(incorrectMarkName))
            {
                throw new System.ArgumentException("The MediaSet and all medianames must be non-null and non-empty");
            }

            return new DragToOrderForTest(GraphicFactory, RectangleFactory, TextFactory, stringOrderPairs, mediaSet, location, width, correctMarkName, incorrectMarkName, fontSize, fontFamily);
        }

        #endregion
    }
}
