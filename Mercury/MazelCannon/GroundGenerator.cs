/*
 * An ObjectGenerator variant that spawns at height zero and, unlike the base, ignores the
 * out-of-time flag and never resets the spawn timer.
 */
using UnityEngine;

namespace Imagine.Mercury.MazelCannon
{
	public class GroundGenerator : ObjectGenerator
    {
		public override void Update()
		{
			if(Game.Distance > NextSpawnDist)
			{
				spawnTimer -= Time.deltaTime;
				if (spawnTimer < 0)
				{
					var i = Objects.FindIndex(x => !x.gameObject.activeSelf);
					if (i >= 0)
					{
						GenerateObject(i, 0);
						NextSpawnDist = Game.Distance + SpawnDistAdd;
					}
				}
			}
		}
    }
}
