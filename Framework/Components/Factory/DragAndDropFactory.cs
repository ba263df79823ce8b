using Imagine.Interface.Components;
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites;
using Imagine.Activities;
using QuaviTix;
using System.Collections.Generic;
using Imagine.Framework.Components.Implementation;

namespace Imagine.Framework.Components.Factory
{
	/// <summary>
	/// Component factory for an <see cref="Imagine.Framework.Components.Implementation.DragAndDrop"/> component.
	/// </summary>
	public class DragAndDropFactory : IDragAndDropFactory
	{
		/// <summary>
		/// Stateless. Each call returns a new DragAndDrop.
		/// </summary>
		public DragAndDropFactory()
		{
		}
        /// <summary>
        /// Create a <see cref="DragAndDrop"/> object.
        /// </summary>
        /// <returns>A newly created <see cref="IDragAndDrop"/> object.</returns>
        public IDragAndDrop Create(List<Point> droppableLocations, List<double> droppableAreaRadius, List<double> dropScales, List<ISprite> items, ISprite itemContainer, int numRows)
        {
            // The lists are handed to DragAndDrop without copying or checks on matching length.
            return new DragAndDrop(droppableLocations, droppableAreaRadius, dropScales, items, itemContainer, numRows);
        }
	}
}
