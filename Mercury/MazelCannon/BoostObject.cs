using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
    public class BoostObject : WorldObject
    {
		public SpriteRenderer Display;
		public Sprite Normal;
		public Sprite Activated;
		public float BouncePowerY = 0.15f;
		public float BouncePowerX = 0.05f;

		public override void Spawn(float x, float y)
		{
			base.Spawn(x, y);
			// Pooled objects keep the activated sprite, so it is reset on each spawn.
			Display.sprite = Normal;
		}

        public override void Hit()
        {
			// Give a vertical boost 15% of the max launch power
			var yBonus = Game.CurrentMaxLaunchPower * BouncePowerY;
			// Give a horizontal boost 5% of the max launch power
			var xBonus = Mathf.Min(Game.SpeedX * BouncePowerX, Game.CurrentMaxLaunchPower * BouncePowerX);

			// If our speed is small, just give a small vertical boost
			if(Mathf.Abs(Game.SpeedY) < Game.CurrentMaxLaunchPower)
				yBonus = Game.SpeedY * BouncePowerY;

			// Example: max power 100 and SpeedY 40 give yBonus 6; xBonus is min(SpeedX × 0.05, 5).
			Game.AddSpeed(xBonus, yBonus);
			Game.PlaySFX(HitSound);
			Display.sprite = Activated;
        }
    }
}
