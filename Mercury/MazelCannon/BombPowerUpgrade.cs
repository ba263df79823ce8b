/*
 * Each purchase, including purchases replayed while loading, raises the game's bonus balloon power
 * by one.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
    public class BombPowerUpgrade : Upgrade
    {
		[Inject]Game _game;
		
		public override void Buy(bool loading = false)
		{
			_game.BonusBalloonPower++;
			base.Buy(loading);
		}
    }
}
