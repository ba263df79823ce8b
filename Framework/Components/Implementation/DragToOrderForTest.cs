/*
 * Subclasses the drag-to-order component without changing its behaviour, and exposes its internal
 * list of draggable texts so tests can inspect them.
 */
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Components;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;

namespace Imagine.Framework.Components.Implementation
{
    public class DragToOrderForTest : DragToOrder, IDragToOrderForTest
    {
        public DragToOrderForTest(IGraphicFactory graphicFactory, IRectangleFactory rectangleFactory, ITextFactory textFactory,
            IEnumerable<StringOrderPair> stringOrderPairs, IMediaSet mediaSet, Point location, double width, 
            string correctMarkName = "CorrectMark", string incorrectMarkName = "IncorrectMark",  
            double fontSize = 24, FontFamily fontFamily = FontFamily.Museo) 
			
			:base(graphicFactory, rectangleFactory, textFactory, stringOrderPairs, mediaSet, location, width, correctMarkName,
                incorrectMarkName, fontSize, fontFamily)
        {
        }
        /// <summary>
        /// Returns the live internal list rather than a copy. Reordering replaces that list with a
        /// new one, so a reference held across a drop, a shuffle or a move to the correct order no
        /// longer shows the current order.
        /// </summary>
        public List<DraggableOrderedText> TextList()
        {
            return _draggableOrderedTexts;
        }
    }
}
