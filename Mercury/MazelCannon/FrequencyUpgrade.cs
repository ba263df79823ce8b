using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
	// Is really setting Spawn Distance.  Lower is more frequent
    public class FrequencyUpgrade : Upgrade
    {
		public ObjectGenerator Gen;
		public float FrequencyBonus = 10;

		public override void Buy(bool loading = false)
		{
			// Each rank shortens spawn spacing by FrequencyBonus, e.g. 10 minus 10 leaves zero.
			Gen.BonusSpawnDist += FrequencyBonus;
			base.Buy(loading);
		}
	}
}
