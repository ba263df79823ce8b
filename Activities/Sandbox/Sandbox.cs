/*
 * Defines a one-step test activity: on the first interaction of state 1 it awards a green booster
 * bit and calls LetsGo, and any later interaction is repeated through the state manager.
 */
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;

namespace Imagine.Activities.Sandbox
{
    [ProductFeature((Product)int.MaxValue)]
    [ActivityVisibility(ReleaseLevel.Gold, ReleaseVisibility.TestingOnly)]
    public class Sandbox : Activity
    {
        public Sandbox(ActivityDependencies dependencies) : base(dependencies)
        {
        }

        [State(1)]
        public void State1()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Green);
                        LetsGo();
                        break;
                    }
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
    }
}
