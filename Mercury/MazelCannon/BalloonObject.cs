/*
 * A balloon world object: a hit counts a balloon, hides the collectable and leaves an effect
 * behind; recycling shows the collectable again.
 */
using Imagine.Interface;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
    public class BalloonObject : WorldObject
    {
		[Inject] Imagine.Interface.IInstantiator _instantiator;
		public GameObject Collectable;
		public GameObject CollectableEffect;
		
        public override void Hit()
        {
			Game.AddBalloon();
			Collectable.SetActive(false);
			Game.PlaySFX(HitSound);
			
			var effect = (GameObject)GameObject.Instantiate(CollectableEffect, this.transform.position, Quaternion.identity);
			// SimpleWorldObject makes the effect scroll with the run and destroy itself once off
			// screen or when the game resets.
			_instantiator.AddComponent<SimpleWorldObject>(effect);
        }
		
		public override void Recycle()
		{
			Collectable.SetActive(true);
			base.Recycle();
		}
    }
}
