/*
 * Acts as a reward screen that presents nothing: the booster bit list is ignored, and
 * RewardsPresented is never set, so it stays false.
 */
using System.Collections.Generic;
using Imagine.Interface.Framework;

public class NoopRewardScreen : IRewardScreen
{
    public void Dispose()
    {
    }

    public void DoRewardPresentation(List<IBoosterBit> boosterBits)
    {
    }

    public bool RewardsPresented { get; private set; }

    public void RewardScreenState()
    {
    }

    public void ShowMuseumMenu()
    {
    }
}
