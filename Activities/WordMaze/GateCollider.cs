/*
 * Finds the first gate, in array order, whose screen rectangle overlaps the critter's, open or
 * closed; returns null when none does.
 */
using System.Linq;

namespace Imagine.Activities.WordMaze
{
    public class GateCollider
    {
        private readonly Gate[] _gates;

        public GateCollider(Gate[] gates)
        {
            _gates = gates;
        }

        public Gate IsColliding(Critter critter)
        {
            return _gates.FirstOrDefault(gate => gate.Sprite.ScreenRect.IntersectsWith(critter.ScreenRect));
        }
    }
}
