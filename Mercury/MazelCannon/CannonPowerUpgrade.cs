/*
 * Each purchase, including replays while loading, adds PowerPerRank to the game's bonus launch
 * power.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
    public class CannonPowerUpgrade : Upgrade
    {
		[Inject]Game _game;
		public int PowerPerRank = 5;
		
		public override void Start()
		{
			base.Start();
			// The maximum assumes every rank is bought: with 5 per rank and 4 ranks it is base
			// plus 20.
			_game.MaxLaunchPower = _game.BaseLaunchPower + (PowerPerRank * Maxranks);
		}
		public override void Buy(bool loading = false)
		{
			_game.BonusLaunchPower += PowerPerRank;
			base.Buy(loading);
		}
    }
}
