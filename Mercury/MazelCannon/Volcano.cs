/*
 * On a hit, adds VolcanoPower to vertical speed before the base hit handling.
 */
using UnityEngine;

namespace Imagine.Mercury.MazelCannon
{
    public class Volcano : WorldObject
    {
		public int VolcanoPower = 20;

        public override void Hit()
        {
			Game.AddSpeed(0, VolcanoPower);
			base.Hit();
        }
    }
}
