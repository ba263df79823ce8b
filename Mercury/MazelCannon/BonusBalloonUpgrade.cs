/*
 * Each purchase, including purchases replayed while loading, adds one to the game's bonus balloon
 * count.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
    public class BonusBalloonUpgrade : Upgrade
    {
		[Inject]Game _game;
		
		public override void Buy(bool loading = false)
		{
			_game.BonusBalloons++;
			base.Buy(loading);
		}
    }
}
