/*
 * Ends a launched fruit's flight. Touching an object named exactly CollectionTin spawns the
 * collect effect and reports a catch to the game. Falling below y -4.5 reports a miss. Both
 * outcomes destroy the fruit, and Collected can be overridden by subclasses.
 */
using Imagine.Interface;
using UnityEngine;
using Zenject;

namespace Imagine.Activities.MouseTutorial
{
	[RequireComponent(typeof(Rigidbody))]
	[RequireComponent(typeof(Collider))]
	public class FruitCollection : MonoBehaviour
	{
		[Inject]
		private MouseTutorialGame _game;

		[Inject]
		private IInstantiator _instantiator;

	    public GameObject CollectedEffect;

		void Update()
		{
			if (transform.position.y < -4.5)
				NotCollected();
		}

		public void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.name == "CollectionTin")
				Collected();
		}

		protected virtual void Collected()
		{
			GameObject glowObj = _instantiator.Instantiate(CollectedEffect);
			glowObj.transform.position = transform.position;

			_game.FruitCollected();
			Destroy(gameObject);
		}

		private void NotCollected()
		{
			_game.FruitMissed();
			Destroy(gameObject);
		}
	}
}
