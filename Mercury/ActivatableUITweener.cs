/*
 * Activate plays each non-null tween in Tweens forward and Deactivate plays it in reverse, so a
 * group of tweens shows or hides together.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Imagine.Mercury
{
	public class ActivatableUITweener : MonoBehaviour, IActivatableUIElement
	{
		public List<UITweener> Tweens;

		public void Activate()
		{
			for (int i = 0; i < Tweens.Count; i++)
			{
				if (Tweens[i] != null)
				{
					Tweens[i].PlayForward();
				}
			}
		}

		public void Deactivate()
		{
			for (int i = 0; i < Tweens.Count; i++)
			{
				if (Tweens[i] != null)
				{
					Tweens[i].PlayReverse();
				}
			}
		}
	}
}
