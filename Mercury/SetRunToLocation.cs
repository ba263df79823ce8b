/*
 * Writes a fixed location and offset into the tree context and succeeds in the same tick.
 * RunStraightToLocation later reads both values.
 */
using Imagine.Interface.Framework;
using UnityEngine;
using Imagine.Mercury.AI.BehaviorTree;

namespace Imagine.Mercury
{
    public class SetRunToLocation : Behavior
    {
        private readonly Vector3 _location;
        private readonly float _offset;

        public SetRunToLocation(ILogger logger, string behaviorName, Vector3 location, float offset = 0)
            : base(logger, behaviorName)
        {
            _location = location;
            _offset = offset;
        }

        protected override void OnInitialize()
        {
            //no-op
        }

        protected override Status Update()
        {
            Context[MonkeyContextKeys.RunToLocation_Vector3.ToString()] = _location;
            // The offset is written every time, even when it is 0, so an offset left from an
            // earlier run is replaced.
            Context[MonkeyContextKeys.RunToOffset_Float.ToString()] = _offset;

            return Status.Success;
        }

        protected override void OnTerminate()
        {
            //no-op
        }
    }
}
