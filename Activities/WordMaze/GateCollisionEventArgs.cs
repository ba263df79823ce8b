/*
 * Carries the gate the critter ran into when a gate collision is raised.
 */
using System;

namespace Imagine.Activities.WordMaze
{
    public class GateCollisionEventArgs : EventArgs
    {
        public Gate Gate { get; private set; }

        public GateCollisionEventArgs(Gate gate)
        {
            Gate = gate;
        }
    }
}
