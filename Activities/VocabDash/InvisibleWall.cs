/*
 * Destroys any non-player object that enters the trigger, but only on the wall named
 * InvisibleWall5.
 */
using UnityEngine;

namespace Imagine.Activities.VocabDash
{
public class InvisibleWall : MonoBehaviour 
{	
	private void OnTriggerEnter(Collider leCollide)
	{		
		if(leCollide.gameObject.tag != "Player")
		{
			if(name == "InvisibleWall5")
			{
				Destroy(leCollide.gameObject);
			}
		}
	}
}
}
