/*
 * Reports that rewards never apply, so every query answers false, zero, Invalid or Unselected, and
 * a chosen selection is ignored. With this interceptor, OverlayScreen.Show never switches to the
 * reward loading screen, because TimeForRewards always returns false.
 */
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;

namespace Imagine.Activities
{
    public class NoopRewardInterceptor : IRewardInterceptor
    {
        public NoopRewardInterceptor()
        {
        }

        public bool DidStudentChooseRewards
        {
            get { return false; }
        }

        public void StudentChoseToVisitRewards(RewardSelection selection)
        {
            // noop;
        }

        public bool TimeForRewards()
        {
            return false;
        }

        public UnityScene GetRewardsScene()
        {
            return UnityScene.Invalid;
        }

        public bool RewardsActiveForThisUser()
        {
            return false;
        }

        public int LevelRequirement(RewardSelection selection)
        {
            return 0;
        }

        public bool IsRewardActivity(string activityName)
        {
            return false;
        }

        public RewardSelection SelectedReward()
        {
            return RewardSelection.Unselected;
        }
    }
}
