/*
 * Spawns pooled world objects ahead of the ball as the run's distance grows. Start builds
 * MaxActiveObjects instances and hides the generator until launch. Launch sets the first spawn
 * distance. Then Update places the first inactive object at this generator's x once distance
 * passes NextSpawnDist and the spawn timer allows. Reset deactivates every pooled object and the
 * generator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
    public class ObjectGenerator : MonoBehaviour
    {
		protected readonly List<WorldObject> Objects = new List<WorldObject>();

		[Inject] protected Game Game;
		[Inject] Imagine.Interface.IInstantiator _instantiator;
		public WorldObject ObjectType;
		public int MaxActiveObjects = 1;
		public float SpawnDistVariant = 0.25f;
		public float GenerateChance = 0;
		public bool UseGameHeight;

		public float SpawnDistAdd
		{
			// The base gap is MinSpawnDist minus BonusSpawnDist, varied by ±SpawnDistVariant and
			// re-rolled on each read. With 10, 0 and 0.25 the gap is 7.5 to 12.5; a bonus of 10
			// makes it 0.
			get { return (MinSpawnDist - BonusSpawnDist) * (1 + UnityEngine.Random.Range(-SpawnDistVariant, SpawnDistVariant)); }
		}

		public float MinSpawnDist = 10;
		protected float spawnTimer = 0;
		protected static float MinSpawnTime = 0.25f;
		protected float LastSpawnDist;
		public float NextSpawnDist = 0;

		bool _outOfTime;
		[Inject] IRewardGameTimer _timer;

		public float BonusSpawnDist = 0;

        public void Start()
        {
			Game.OnLaunch += OnLaunch;
			Game.OnReset += OnReset;

			// Once the reward timer runs out, this base Update stops spawning for the rest of this
			// object's life.
			_timer.OutOfTime += () => _outOfTime = true;

			for (var i = 0; i < MaxActiveObjects; i++)
			{
				var obj = _instantiator.Instantiate(ObjectType.gameObject).GetComponent<WorldObject>();
				obj.Initiate();
				Objects.Add(obj);
			}
			this.gameObject.SetActive(false);
        }

		public void OnLaunch()
		{
			this.gameObject.SetActive(true);
			NextSpawnDist = SpawnDistAdd;
		}

		public void OnReset()
		{
			foreach(var elem in Objects)
				elem.gameObject.SetActive(false);
			this.gameObject.SetActive(false);
		}

        public virtual void Update()
		{
			if(Game.Distance > NextSpawnDist)
			{
				spawnTimer -= Time.deltaTime;
				// The timer only counts down while past the spawn distance, so spawns are at least
				// 0.25 s of such time apart.
				if(spawnTimer <= 0 && !_outOfTime)
				{
					// If every pooled object is active nothing spawns, and the check repeats next
					// frame.
					var i = Objects.FindIndex(x => !x.gameObject.activeSelf);
					if (i >= 0)
					{
						// Integer Random.Range excludes its maximum, so the offset is -8 to 7; the
						// height is then kept at 0.5 or more.
						var h = Game.Height + UnityEngine.Random.Range(-8, 8);
						h = Mathf.Max(0.5f, h);
						GenerateObject(i, h);
						NextSpawnDist = Game.Distance + SpawnDistAdd;
						spawnTimer = MinSpawnTime;
					}
				}
			}
		}

		protected virtual void GenerateObject(int idx, float spawnHeight)
		{
			Objects[idx].Spawn(this.transform.position.x, spawnHeight);
		}
    }
}
