/*
 * Raises flags once this object collides with a scene object named Crate_1 to Crate_4, or Ground;
 * nothing here clears them.
 */
using UnityEngine;

namespace Imagine.Activities.SilabasRepaso
{
	public class CoconutCollision : MonoBehaviour {
		public bool CoconutCollided;
		public bool HitGround;

		void OnCollisionEnter(Collision collision) 
		{
			for(int i = 1; i < 5; i++)
			{
				if(collision.collider.gameObject == GameObject.Find("Crate_" + i))
				{
					CoconutCollided = true;
				}
			}

			if(collision.collider.gameObject == GameObject.Find("Ground"))
			{
				HitGround = true;
			}
		}
	}
}
