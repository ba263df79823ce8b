/*
 * Acts as a reward manager that never displays or records anything. Both display flags read false,
 * and every action method is empty. The two booster bit counts are never assigned, so they stay at
 * zero.
 */
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;

namespace Imagine.Mercury
{
    public class NoopRewardManager : IRewardManager
    {
        public NoopRewardManager()
        {
        }

        public bool NeedToDisplayRewards { get { return false; } }
        public bool RewardScreenIsShowing { get { return false; } }

        public void ShowRewardScreen()
        {
            // noop;
        }

        public void ShowMuseumMenu()
        {
            // noop;
        }

        public int BoosterBitCount { get; private set; }
        public int BoosterBitsEarnedInThisActivity { get; private set; }

        /// <summary>
        /// The color is ignored, so no count changes whichever color is added.
        /// </summary>
        public void AddBoosterBit(BoosterBitColor boosterBitColor)
        {
            //noop
        }

        public void AddOrangeBoosterBit(int value)
        {
            //noop
        }

        public void SetPurpleBoosterBitChance(float percent)
        {
            //noop
        }

        public void SaveRewards()
        {
            //noop
        }

        public void RewardScreenState()
        {
            //noop
        }

        public void Dispose()
        {
            //noop
        }
    }
}
