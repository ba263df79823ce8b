/*
 * A launchable fruit that moves normally until its special ability fires. It then stops running
 * the base movement and falls straight down at DiveSpeed units per second, with a particle effect
 * attached under _particleNode.
 */
using UnityEngine;

namespace Imagine.Activities.MouseTutorial
{
    public class PomegranateDiveBomb : Launchable
    {
        public float DiveSpeed = 0.25f;

        public ParticleSystem _particles;
        public Transform _particleNode;

        protected override void Update()
        {
            if (_specialAbilityTriggred == false)
            {
                base.Update();
            }
            else
            {
                // The base Update no longer runs, so whatever it does stops once the dive begins.
                transform.position = new Vector3(transform.position.x, transform.position.y - DiveSpeed*Time.deltaTime,
                                                  transform.position.z);
            }
        }

        protected override void SpecialAbilityTriggered()
        {
            ParticleSystem particles = (ParticleSystem)Instantiate(_particles);
            particles.transform.parent = _particleNode;
            // A zero local position puts the effect exactly on the node.
            particles.transform.localPosition = Vector3.zero;
        }
    }
}
