/*
 * A launched banana bunch splits into its child bananas when its special ability fires. Each child
 * gets launch and collection behaviour and flies off along the bunch's current direction, and each
 * one is faster than the last.
 */
using Imagine.Interface;
using UnityEngine;
using Zenject;

namespace Imagine.Activities.MouseTutorial
{
	public class BananaSplit : Launchable
	{
		[Inject]
		private IInstantiator _instantiator;

		public GameObject[] Bananas;

		protected override void Update()
		{
			// Once the bunch has split, base Update is skipped, so the bunch stops moving along
			// its arc.
			if (_specialAbilityTriggred == false)
				base.Update();
		}

		protected override void SpecialAbilityTriggered()
		{
			float multiplier = 0.75f;
			foreach (var banana in Bananas)
			{
				Launchable launchable = _instantiator.AddComponent<Launchable>(banana);
				FruitCollection collection = _instantiator.AddComponent<FruitCollection>(banana);

				collection.CollectedEffect = GetComponent<FruitCollection>().CollectedEffect;
				banana.transform.parent = null;
				// The multipliers run 0.75, 1.0 and 1.25. With three bananas and a current speed
				// of 8, they launch at 6, 8 and 10.
				Vector3 launchSpeed = _currentVelocityVector.magnitude * (_currentVelocityVector.normalized) * multiplier;
				launchable.Launch(launchSpeed, transform.position);
				multiplier += 0.25f;
			}
		}
	}
}
