/*
 * Decides whether a student should be sent to a reward activity. Rewards are due only when the
 * student earned a visit, chose to go, and rewards are active for this user, which means cloud use
 * and not a Chromebook. It also records the chosen reward, gives level requirements, and
 * recognises reward activity names.
 */
using Imagine.Framework;
using Imagine.Interface.Framework;

namespace Imagine.Activities
{
	public class RewardInterceptor : IRewardInterceptor
	{
		private RewardSelection _selectedReward;
		private readonly IStudentData _studentData;
		private bool _studentChoseRewards;
		private readonly IApplication _application;
		private readonly ICloudDetector _cloudDetector;

		public RewardInterceptor(IStudentData studentData, IApplication application, ICloudDetector cloudDetector)
		{
			_studentData = studentData;
			_application = application;
			_cloudDetector = cloudDetector;
		}

		public bool DidStudentChooseRewards
		{
			get { return _studentChoseRewards; }
		}

		public void StudentChoseToVisitRewards(RewardSelection selection)
		{
			_studentChoseRewards = true;
			_selectedReward = selection;
		}

		public bool TimeForRewards()
		{
			return _studentData.EarnedRewardVisit && _studentChoseRewards && RewardsActiveForThisUser();
		}

		public bool RewardsActiveForThisUser()
		{
			return _cloudDetector.UseCloud && ! _application.IsChromeBook;
		}

		/// <summary>
		/// ClownCrane needs level 10 and CarnivalStand needs level 5; any other selection needs
		/// level 0.
		/// </summary>
		public int LevelRequirement(RewardSelection selection)
		{
			switch (selection)
			{
				case RewardSelection.ClownCrane:
					return 10;
				case RewardSelection.CarnivalStand:
					return 5;
				default:
					return 0;
			}
		}

		/// <summary>
		/// The match is an exact, case-sensitive comparison against the names of the
		/// RewardSelection enum members.
		/// </summary>
		public bool IsRewardActivity(string activityName)
		{
			var values = System.Enum.GetValues(typeof (RewardSelection));
			foreach (var value in values)
			{
				if (activityName == value.ToString())
				{
					return true;
				}
			}
			return false;
		}

		public RewardSelection SelectedReward()
		{
			return _selectedReward;
		}
	}
}
