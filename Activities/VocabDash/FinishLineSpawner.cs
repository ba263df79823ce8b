/*
 * Spawns a batch of prefab copies at this object's position, one every spawnRate seconds, once
 * canSpawn is true. The batch size is the player's fruit count, which is read once in Start.
 */
using UnityEngine;

namespace Imagine.Activities.VocabDash
{
public class FinishLineSpawner : MonoBehaviour 
{
	public GameObject[] whatToSpawn;
	public bool canSpawn = false;
	private float spawnRate = .2f; 
	public int howManyToSpawn;
	
	private float t= 0.0f;
	public int spawnedCount = 0;
	private int spawnDex = 0;
	
	private Movement _myPlayer;
	
	void Start() 
	{
		_myPlayer = (Movement)GameObject.FindWithTag("Player").GetComponent(typeof(Movement));
		howManyToSpawn = _myPlayer._fruit;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(canSpawn)
		{
			if(howManyToSpawn > 20)
			{
				// Above 20 items, the interval shrinks so the whole batch takes about two seconds:
				// 40 items gives 2/40 = 0.05 s each.
				spawnRate = 2f/howManyToSpawn;
			}
			if(spawnedCount < howManyToSpawn)
			{
				t +=Time.deltaTime;
				if(t>spawnRate)
				{
					int spawnIndex = Random.Range(0,whatToSpawn.Length);
					if(whatToSpawn.Length > 1)
					{
						Instantiate(whatToSpawn[spawnIndex], this.transform.position, whatToSpawn[spawnIndex].transform.rotation);
						// Each spawn takes one from the player's fruit only when there are several
						// prefabs to choose from.
						_myPlayer._fruit--;
					}
					else
					{
						Instantiate(whatToSpawn[0], this.transform.position, whatToSpawn[0].transform.rotation);
					}	
					spawnedCount ++;
					t = 0.0f;
				}
			}
		}
	}
}
}
