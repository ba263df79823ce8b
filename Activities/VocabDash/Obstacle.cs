/*
 * Reacts to trigger contacts according to the tags involved. On touching the player, it spawns
 * TheParticle, changes the player's Movement according to this object's tag, and destroys itself.
 * Fruit adds 1, Vocab adds 5, and anything else sets _areHit and takes 3 fruit, floored at 0 (so 2
 * fruit becomes 0). It also destroys itself on touching a Vocab or Question object.
 */
using UnityEngine;

namespace Imagine.Activities.VocabDash
{
public class Obstacle : MonoBehaviour 
{
	public GameObject TheParticle;
	
	private void Start()
	{
	}
	
	private void Update()
	{	
	}
	private void OnTriggerEnter(Collider collided)
	{	
		if(collided.gameObject.tag == "Player")
		{		
			// Vocab effects appear at the pickup itself; all others appear at the player.
			if(tag != "Vocab")
			{
				Instantiate(TheParticle, collided.gameObject.transform.position, collided.gameObject.transform.rotation);
			}
			else
			{				
				Instantiate(TheParticle, this.transform.position, this.transform.rotation);
			}
			
			Movement lePlayer = (Movement)collided.gameObject.GetComponent(typeof(Movement));
			if(gameObject.tag == "Fruit" || gameObject.tag == "Vocab")
			{
				switch(gameObject.tag)
				{
				case "Fruit":
					lePlayer._fruit += 1;
					lePlayer._needPickUp = true;
					break;
				case "Vocab":
					lePlayer._fruit += 5;
					lePlayer._needVocab = true;	
					lePlayer._vocabHit = true;
					break;
				}
			}
			else
			{				
				lePlayer._areHit = true;	
				lePlayer._fruit -= 3;
				if(lePlayer._fruit < 0)
				{
					lePlayer._fruit = 0;
				}
			}
			
			
			
			Destroy(gameObject);					
		}
		
		if(collided.gameObject.tag == "Vocab")
		{
			if(gameObject.tag == "Fruit")
			{
				// A Fruit meeting a Vocab object turns on the CoinSpawner's FinishLineSpawner.
				if(!GameObject.Find("CoinSpawner").GetComponent<FinishLineSpawner>().canSpawn)
				{
					GameObject.Find("CoinSpawner").GetComponent<FinishLineSpawner>().canSpawn = true;
				}
			}
			
			Destroy(gameObject);
		}
		
		if(collided.gameObject.tag == "Question")
		{
			Destroy(gameObject);
		}
	}	
}
}
