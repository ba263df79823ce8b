/*
 * Reward behaviours that each play one fixed Animator state, ignoring seconds; the piano's
 * Animator is on its own object, the flytrap's on a child.
 */
using UnityEngine;

namespace Imagine.Activities.ListeningWithAPurpose
{
	internal class PianoBehavior : RewardBehavior
	{
		public override void StartRewardAnimation(float seconds)
		{
			var anim = GetComponent<Animator>();
			anim.Play("Piano_jumpAndSpin");
		}
	}

	internal class VenusFlytrapBehavior : RewardBehavior
	{
		public override void StartRewardAnimation(float seconds)
		{
			var anim = GetComponentInChildren<Animator>();
			anim.Play("Snapping");
		}
	}
}
