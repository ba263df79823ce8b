/*
 * Declares reward gating: whether rewards are active and due, the level a selection needs, and
 * recording the student's choice and reading it back.
 */
namespace Imagine.Interface.Framework
{
    public interface IRewardInterceptor
    {
        bool DidStudentChooseRewards { get; }
        void StudentChoseToVisitRewards(RewardSelection selection);
        bool TimeForRewards();
        bool RewardsActiveForThisUser();
        int LevelRequirement(RewardSelection selection);
        bool IsRewardActivity(string activityName);
        RewardSelection SelectedReward();
    }
}
