/*
 * Chooses a random valid position other than the character's current spot. It stores that position
 * in the tree context under the run-to-location key for a later behavior to read. It fails when no
 * such position exists.
 */
using Imagine.Interface.Framework;
using Imagine.Unity3D.SimplyAStar;
using UnityEngine;

namespace Imagine.Mercury.AI.BehaviorTree
{
    public class PickRandomLocation: Behavior
    {
        private ICharacterMover _mover;
        private IValidPositionProvider _validPositionProvider;

        public PickRandomLocation(ILogger logger, string behaviorName, ICharacterMover mover, IValidPositionProvider positionProvider)
            : base(logger, behaviorName)
        {
            _mover = mover;
            _validPositionProvider = positionProvider;
        }
        protected override Status Update()
        {
            Vector3 nextLocation;
            var validPositions = _validPositionProvider.ValidPositions;
            var hasOtherPosition = false;
            // Checks first that at least one position lies away from the character, so the redraw
            // loop below has a point it can stop on.
            foreach (var position in validPositions)
            {
                if (!_mover.At(position)) { hasOtherPosition = true; break; }
            }
            if (!hasOtherPosition)
                return Status.Failure;
            // Redraws until the point differs from where the character stands; an empty list or
            // one holding only the current spot fails above.
            do
            {
                // Integer Random.Range excludes its upper bound, so indices 0 to Length-1 can be
                // drawn.
                var index = Random.Range(0, validPositions.Length);
                nextLocation = validPositions[index];
            } while (_mover.At(nextLocation));

            // Replaces any earlier target. The offset key is not touched here.
            Tree.Context[MonkeyContextKeys.RunToLocation_Vector3.ToString()] = nextLocation;

            return Status.Success;
        }

        protected override void OnInitialize()
        {
            //no-op
        }

        protected override void OnTerminate()
        {
            //no-op
        }
    }

}
