/*
 * Builds drag-to-order components in one of two ways: asynchronously after loading a named default
 * media set, or synchronously from a media set the caller supplies. Create starts the lookup,
 * builds the DragToOrder in a continuation and returns the pending task wrapped in a
 * TaskWaitEvent. CreateWithMediaset checks its inputs and builds the component at once. Both paths
 * pass the same three stored factories into every component.
 */
using System;
using System.Collections.Generic;

using QuaviTix;
using QuaviTix.Tasks;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Framework.Components.Implementation;

namespace Imagine.Framework.Components.Factory
{
    public class DragToOrderFactory : IDragToOrderFactory
    {
        #region Constants

        /// <summary>
        /// Name of the media set that Create loads; CreateWithMediaset does not use it.
        /// </summary>
        protected const String DefaultMediaSet = "Component_DragToOrder";


        #endregion

        #region Members
	    protected readonly IGraphicFactory GraphicFactory;
        protected readonly IMediaSetFactory MediaSetFactory;
		protected readonly ITextFactory TextFactory;
		protected readonly IRectangleFactory RectangleFactory;

	    #endregion

        public DragToOrderFactory(IGraphicFactory graphicFactory, IRectangleFactory rectangleFactory, ITextFactory textFactory, IMediaSetFactory mediaSetFactory)
        {
            GraphicFactory = graphicFactory;
			RectangleFactory = rectangleFactory;
			TextFactory = textFactory;
            MediaSetFactory = mediaSetFactory;
        }
		
		#region IDragToOrderFactory implementation

        /// <summary>
        /// Create always uses the mark names "CorrectMark" and "IncorrectMark"; only
        /// CreateWithMediaset lets the caller choose them.
        /// </summary>
        public TaskWaitEvent<IDragToOrder> Create(List<StringOrderPair> stringOrderPairs, Point location, double width, double fontSize = 24, FontFamily fontFamily = FontFamily.Default)
        {
            // If the lookup faults, reading x.Result inside the continuation rethrows, so the
            // returned task faults instead of producing a component.
            Task<IDragToOrder> t = MediaSetFactory.LookupMedia(DefaultMediaSet).ContinueWith<IDragToOrder>(x => new DragToOrder(GraphicFactory, RectangleFactory, TextFactory, stringOrderPairs, x.Result, location, width, "CorrectMark", "IncorrectMark", fontSize, fontFamily));

            return new TaskWaitEvent<IDragToOrder>(t);
        }

        public IDragToOrder CreateWithMediaset(IMediaSet mediaSet, String correctMarkName, String incorrectMarkName, List<StringOrderPair> stringOrderPairs, Point location, Double width, double fontSize = 24, FontFamily fontFamily = FontFamily.Default)
        {
            // A null set, or a null or empty mark name, throws ArgumentException before anything
            // is built; stringOrderPairs, location and width are passed through unchecked.
            if (mediaSet == null || String.IsNullOrEmpty(correctMarkName) || String.IsNullOrEmpty(incorrectMarkName))
            {
                throw new System.ArgumentException("The MediaSet and all media names must be non-null and non-empty");
            }

            return new DragToOrder(GraphicFactory, RectangleFactory, TextFactory, stringOrderPairs, mediaSet, location, width, correctMarkName, incorrectMarkName, fontSize, fontFamily);
        }

        #endregion
    }
}
