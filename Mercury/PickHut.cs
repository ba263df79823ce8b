/*
 * Picks a random hut from the context's hut list and stores it as the chosen hut. Its
 * JumpStartPosition child becomes the run-to location, with a zero run-to offset. A missing or
 * empty list returns Failure.
 */
using System.Collections.Generic;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Mercury.AI.BehaviorTree;

namespace Imagine.Mercury
{
    public class PickHut : Behavior
    {
        private IRandomFactory _randomFactory;

        public PickHut(ILogger logger, string behaviorName, IRandomFactory randomFactory) : base(logger, behaviorName)
        {
            _randomFactory = randomFactory;
        }

        protected override void OnInitialize(){}

        protected override Status Update()
        {
            var huts = (List<UnityEngine.GameObject>)Context[MonkeyContextKeys.Huts_ListGameObjects.ToString()];

            if (huts == null || huts.Count <= 0)
                return Status.Failure;

            // The value from Next(huts.Count) is used directly as the list index.
            var chosenHut = huts[_randomFactory.Next(huts.Count)];
            Context[MonkeyContextKeys.ChosenHut_GameObject.ToString()] = chosenHut;
            // DoTireSwing uses this same child as its jump-off target.
            Context[MonkeyContextKeys.RunToLocation_Vector3.ToString()] = chosenHut.transform.Find("JumpStartPosition").position;
            Context[MonkeyContextKeys.RunToOffset_Float.ToString()] = 0.0f;

            return Status.Success;
        }

        protected override void OnTerminate(){}
    }
}
