/*
 * Declares a reward screen that presents booster bits, reports whether rewards were presented, and
 * shows a museum menu.
 */
using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    public interface IRewardScreen
    {
        void Dispose();
        void DoRewardPresentation(List<IBoosterBit> boosterBits);
        bool RewardsPresented { get; }
        void RewardScreenState();
        void ShowMuseumMenu();
    }
}
