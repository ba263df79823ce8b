/*
 * Holds a list of prepared graphics and a cursor that cycles through indices from 0 to one below
 * the given maximum, to choose which graphic falls next.
 */
using System.Collections.Generic;
using Imagine.Interface.Sprites;
using Imagine.Interface.Factory;


namespace Imagine.Activities.MyWordBookReview
{
    public class InitializedFallingGraphics //generic object for whichever game object is falling
    {
        public List<IGraphic> InitializedGraphics { get; private set; }

        public int NextGraphicPointer { get; private set; }

        public InitializedFallingGraphics(List<IGraphic> graphics)
        {
            InitializedGraphics = graphics;
            NextGraphicPointer = 0;
        }

        /// <summary>
        /// With a maximum of 3, the pointer goes 0, 1, 2, 0. A maximum of 1 or less always resets
        /// it to 0.
        /// </summary>
        public void IncrementNextGraphicPointer(int maxObjectsFalling)
        {
            NextGraphicPointer += 1;
            if (NextGraphicPointer >= maxObjectsFalling)
            {
                NextGraphicPointer = 0;
            }
        }
    }
}
