/*
 * Collects the reward tokens earned during an activity and passes them to the reward screen.
 * Tokens are created through the factory and their points are added up in _newBBValue, so
 * BoosterBitCount reports the saved total plus the points earned in this session. ShowRewardScreen
 * may first add a blue bonus token and then hands the list to the screen. SaveRewards stores the
 * session total only if the screen has not already done so.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.MediaNames;

namespace Imagine.Activities
{
	public class RewardManager : IDisposable, IRewardManager
	{
		private IRewardScreen _rewardScreen;
		private IBoosterBitFactory _boosterBitFactory;
		private IStudentData _studentData;
		private ILogger _logger;

		private bool _rewardsEarnedDuringActivity;
		private List<IBoosterBit> _newBoosterBits;

		/// <summary>
		/// Sum of all token values earned in this activity, including purple switches (50) and all
		/// orange additions; it is reset to zero only by SaveRewards.
		/// </summary>
		private int _newBBValue;

		private IBoosterBit _orangeBoosterBit;

		public RewardManager(IRewardScreen rewardScreen, IBoosterBitFactory boosterBitFactory, IStudentData studentData, ILogger logger)
		{
			_rewardScreen = rewardScreen;
			_boosterBitFactory = boosterBitFactory;
			_studentData = studentData;
			_logger = logger;

			_rewardsEarnedDuringActivity = false;
			_newBoosterBits = new List<IBoosterBit>();
		}

		public bool NeedToDisplayRewards
		{
			get
			{
				return _rewardsEarnedDuringActivity && ! _rewardScreen.RewardsPresented && ! _studentData.IsTeacherOrDemoUser;
			}
		}

		public bool RewardScreenIsShowing { get; private set; }

		public int BoosterBitCount
		{
			get
			{
				return _studentData.BoosterBits + _newBBValue;
			}
		}

		public int BoosterBitsEarnedInThisActivity
		{
			get
			{
				return _newBBValue;
			}
		}

		public void ShowRewardScreen()
		{
			// The bonus blue token adds 30 points and is added before the screen receives the
			// list.
			if (AllCorrect())
			{
				AddBoosterBit(BoosterBitColor.Blue, true);
			}

			RewardScreenIsShowing = true;
			_rewardScreen.DoRewardPresentation(_newBoosterBits);
		}

		public void ShowMuseumMenu()
		{
			RewardScreenIsShowing = true;
			_rewardScreen.ShowMuseumMenu();
		}

		public void AddBoosterBit(BoosterBitColor boosterBitColor)
		{
			AddBoosterBit(boosterBitColor, false);
		}

		/// <summary>
		/// Misuse is only logged; the token is still created and counted.
		/// </summary>
		private void AddBoosterBit(BoosterBitColor boosterBitColor, bool internalCall)
		{
			if (! internalCall && (boosterBitColor == BoosterBitColor.Blue || boosterBitColor == BoosterBitColor.Purple))
			{
				_logger.Error(boosterBitColor + " Booster Bits cannot be added manually from an activity. They are rewarded automatically when necessary.");
			}

			if (boosterBitColor == BoosterBitColor.Orange)
			{
				_logger.Error(boosterBitColor + " Booster Bits cannot be added via the AddBoosterBit method. Use AddOrangeBoosterBit instead.");
			}

			var boosterBit = _boosterBitFactory.Create(boosterBitColor);
			_newBoosterBits.Add(boosterBit);
			_newBBValue += boosterBit.Value;

			_rewardsEarnedDuringActivity = true;
		}

		/// <summary>
		/// Keeps a single orange token per manager: adding 5 and then 7 gives one orange token
		/// worth 12, and _newBBValue grows by 12.
		/// </summary>
		public void AddOrangeBoosterBit(int value)
		{
			if (_orangeBoosterBit == null)
			{
				_orangeBoosterBit = _boosterBitFactory.CreateOrangeBoosterBit(value);
				_newBoosterBits.Add(_orangeBoosterBit);
				_rewardsEarnedDuringActivity = true;
			}
			else
			{
				_orangeBoosterBit.ChangeValue(_orangeBoosterBit.Value + value);
			}

			_newBBValue += value;
		}

		/// <summary>
		/// True when every new token's Color is Green or Orange and at least one is Green. For
		/// example, [Green, Orange] qualifies, while [Orange] and [Green, Yellow] do not. A green
		/// token switched to purple still counts as green here.
		/// </summary>
		private bool AllCorrect()
		{
			bool allCorrect = true;
			int numberOfCorrect = 0;
			foreach (var bit in _newBoosterBits)
			{
				if (bit.Color != BoosterBitColor.Green && bit.Color != BoosterBitColor.Orange)
				{
					allCorrect = false;
					break;
				}

				if (bit.Color == BoosterBitColor.Green)
				{
					numberOfCorrect++;
				}
			}
			return allCorrect && numberOfCorrect > 0;
		}

		public void SetPurpleBoosterBitChance(float percent)
		{
			_boosterBitFactory.SetPurpleProbability(percent);
		}

		public void SaveRewards()
		{
			// The reward screen adds each bit as it is collected; bits it never presented (an
			// activity left without it) are added here.
			if (! _rewardScreen.RewardsPresented)
			{
				_studentData.AddNewBoosterBits(_newBBValue);
				_newBBValue = 0;
			}
			_studentData.SaveChanges();
		}

		public void RewardScreenState()
		{
			_rewardScreen.RewardScreenState();
		}

		#region IDisposable

		public void Dispose()
		{
			if (_rewardScreen != null)
			{
				_rewardScreen.Dispose();
				_rewardScreen = null;
			}
		}

		#endregion
	}
}
