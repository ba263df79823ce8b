/*
 * Runs the scrolling track and the spawn schedule. While the player is not answering a question,
 * the ground tiles move toward -z, and any tile past z -29 jumps 70 units ahead of the tile before
 * it in the array, becoming the parent for new spawns. A timer ticks once per second while
 * _needTime is set. Each tick spawns a row, or, after _runTime ticks, places a question gate;
 * after NumOfQuestions+1 rounds it places the finish line instead. Spawned objects are parented to
 * the newest tile so they scroll with it.
 */
using UnityEngine;
using System.Collections.Generic; 

namespace Imagine.Activities.VocabDash
{
public class Spawner : MonoBehaviour 
{
	public GameObject[] Ground;
	
	public GameObject ObstacleA;
	public GameObject ObstacleB;
	public GameObject ObstacleC;
	public GameObject ObstacleD;
	
	public GameObject[] Fruit;
	public GameObject QuestionTrigger;
	public GameObject FinishLine;
	
	public GameObject _vocabPickUp;
	
	/// <summary>
	/// Holds only the latest row's objects; Spawn replaces the list before building each row.
	/// </summary>
	public List<GameObject> spawnedObjects = new List<GameObject>();
	
	
	private GameObject _quesObstacle;
	private GameObject _finishLine;
	private GameObject _parentGround;
	private float GroundTranslationRate = 19f;
	
	private QuestionScript _myQuestion;
	
	private Movement _myPlayer;
	/// <summary>
	/// Slot codes per row: 0 unset, 1 obstacle, 2 fruit, 3 nothing, 4 vocab pickup. Only slots 0 to
	/// 2 are written.
	/// </summary>
	private int[] _spawnSpaces;
	public int _spawnCnt;
	public int _runTime = 7;
	private int _questionCnt;
	private float _timer;
	
	public bool _needTime = true;
	private bool _vocab;
	
	public int NumOfQuestions = 6;
	
	private bool _endGame;
	
	public bool _startGame;
	
	private bool _spwnedTiki = false;
	private bool _spwnedVocab = false;
	private bool _spwnedFruit = false;

	
	public bool ShouldFruitAndVocabBeSpawned;
	
	void Start()
	{
		_myPlayer = (Movement)GameObject.FindWithTag("Player").GetComponent(typeof(Movement));
		_spawnSpaces = new int[6];
		
		// Reading Ground[2] requires at least three tiles.
		_parentGround = Ground[2];
		
		ShouldFruitAndVocabBeSpawned = true;
	}
	
	void Update()
	{
		if(_startGame)
		{
			// Scrolling stops while a question is open, so spawned objects and the gate stay put
			// too.
			if(!_myPlayer._answeringQuestion)
			{	
				
				for(int i = 0; i < Ground.Length; i++)
				{
					GameObject g = Ground[i];

					// translate the object
					g.transform.position = new Vector3(g.transform.position.x, g.transform.position.y, g.transform.position.z - GroundTranslationRate*Time.deltaTime);
					
					// if it's too close 
					if(g.transform.position.z <= -29)
					{
						// The wrap goes to the previous array entry, with the first tile following
						// the last: with three tiles, tile 0 moves to tile 2's z + 70.
						int spawnIndex = i-1;
						if(spawnIndex == -1)
						{
							spawnIndex = Ground.Length -1;
						}
						GameObject g2 = Ground[(spawnIndex)];
						
						g.transform.position = new Vector3(g.transform.position.x, g.transform.position.y, g2.transform.position.z + 70);
						_parentGround = g;
					}
				}
			}
					
			
			if(!_vocab && !_endGame)
			{				
				// Each tick clears _needTime, and Spawn sets it again. After a gate it stays false
				// until QuestionScript sets it on a right answer, so no rows spawn while the
				// question is open.
				if(_needTime)
				{				
					_timer = _timer + Time.deltaTime;
				}			
				
				if(_timer > 1.0)
				{
					_timer = 0;
					_spawnCnt ++;		
					_needTime = false;			
					
					// Ticks 1 to _runTime-1 spawn rows, and the next tick queues a gate. With the
					// defaults 7 and 6, there are six rows then a question, six times over, and
					// the seventh round ends with the finish line.
					if(_spawnCnt < _runTime)
					{
						Spawn ();
					}
					else
					{					
						_spawnCnt = 0;
						_questionCnt ++;
						
						_vocab = true;
						
						if(_questionCnt >= NumOfQuestions+1)
						{
							_endGame = true;
						}						
					}					
				}
			}
			
			if(_vocab && !_endGame)
			{
				// Both spawn methods clear _vocab, so each one runs for a single frame.
				SpawnVocabObstacle();
			}
			
			if(_vocab && _endGame)
			{	
				SpawnFinishLine();
			}
		}		
	}	
	
	void SpawnFinishLine()
	{
		_finishLine = (GameObject)Instantiate(FinishLine, DeterminePosition(0,false), FinishLine.transform.rotation);
		_finishLine.transform.parent = _parentGround.transform;

		_vocab = false;
	}
	
	void SpawnVocabObstacle()
	{
		_quesObstacle = (GameObject)Instantiate(QuestionTrigger, DeterminePosition(0,false), QuestionTrigger.transform.rotation);
		_quesObstacle.transform.parent = _parentGround.transform;
		
		_vocab = false;
	}
	
	void Spawn()
	{
		_spawnSpaces = new int[6];
		int cnt = 0;
		// The int overload of Random.Range excludes the maximum, so this gives -1 to 3; both -1
		// and 0 mean a row without obstacles.
		int itemsToSpawn = (int)Random.Range(0, 5) - 1;
		
		// the tiki doesn't spawn twice in a row.
		if(itemsToSpawn == 3)
		{
			if(_spwnedTiki)
			{
				// The reroll gives 0 to 2, and clearing the flag lets the next 3 through.
				itemsToSpawn = (int)Random.Range(0, 3);
				
				_spwnedTiki = false;
			}
			else
			{
				_spwnedTiki = true;
			}
		}
		
		
		
		if(itemsToSpawn > 0)
		{	
			_spwnedFruit = false;
			// Each pass flips a coin for every free slot among 0 to 2, repeating until
			// itemsToSpawn slots hold 1. For example, with 2 items, pass one might mark only slot
			// 1, and pass two then marks slot 0 or slot 2.
			while(cnt < itemsToSpawn)
			{
				for(int i = 0; i < 3; i++)
				{				
					if(_spawnSpaces[i] != 1)
					{
						_spawnSpaces[i] = (int)Random.Range(0, 2);
						
						if(_spawnSpaces[i] == 1)
						{
							cnt ++;
							if(cnt >= itemsToSpawn)
							{
								break;
							}
						}
					}	
				}
			}		
			
			// spawn the obstacle
			if(cnt >= itemsToSpawn)
			{
				spawnedObjects = new List<GameObject>();
				
				// Slots map to prefabs as 0 to ObstacleA, 1 to ObstacleD and 2 to ObstacleB,
				// matching the positions in DeterminePosition.
				if(itemsToSpawn != 3)
				{
					for(int i = 0; i < _spawnSpaces.Length; i++)
					{
						if(_spawnSpaces[i] == 1)
						{			
							switch(i)
							{
							case 0:
								spawnedObjects.Add((GameObject)Instantiate(ObstacleA, DeterminePosition(i,false), ObstacleA.transform.rotation));
								break;
							case 1:
								spawnedObjects.Add((GameObject)Instantiate(ObstacleD, DeterminePosition(i,false), ObstacleD.transform.rotation));
								break;
							case 2:
								spawnedObjects.Add((GameObject)Instantiate(ObstacleB, DeterminePosition(i,false), ObstacleB.transform.rotation));
								break;
							}
						}
					}
				}
				
				else
				{
					// A count of 3 fills every slot, so a single ObstacleC goes at position 3 and
					// no fruit fits in this row.
					spawnedObjects.Add((GameObject)Instantiate(ObstacleC, DeterminePosition(3,false), ObstacleC.transform.rotation));
				}
			
				if(ShouldFruitAndVocabBeSpawned)
				{
					// spawn the fruit				
					for(int i = 0; i < 3; i++)
					{
						if(_spawnSpaces[i] != 1)
						{
							// Free slots roll 2 or 3, and only the first 2 spawns a fruit, so a
							// row holds at most one.
							_spawnSpaces[i] =(int)Random.Range(2,4);
							if(_spawnSpaces[i] == 2 && !_spwnedFruit)
							{
								int indexOfBanana = (int)Random.Range(0,Fruit.Length);
								spawnedObjects.Add((GameObject)Instantiate(Fruit[indexOfBanana], DeterminePosition(i,true), Fruit[indexOfBanana].transform.rotation));
								
								_spwnedFruit = true;
							}
						}
					}
				}
								
				foreach(GameObject g in spawnedObjects)
				{
					g.transform.parent = _parentGround.transform;
				}
				
				_needTime = true;	
				return;
			}
		}
		
		
		else
		{		
			_spwnedFruit = false;
			_spwnedVocab = false;
			spawnedObjects = new List<GameObject>();
			
			if(ShouldFruitAndVocabBeSpawned)
			{
				// spawn the fruit				
				for(int i = 0; i < 3; i++)
				{
					if(_spawnSpaces[i] != 1)
					{
						// Vocab pickups (code 4) can only roll after the first question round, and
						// they use the raised positions i+3.
						if(_questionCnt >= 1)
						{
							_spawnSpaces[i] =(int)Random.Range(2,5);
						}
						else
						{
							_spawnSpaces[i] =(int)Random.Range(2,4);
						}
						
						
						if(_spawnSpaces[i] == 2 && !_spwnedFruit)
						{
							int indexOfBanana = (int)Random.Range(0,Fruit.Length);
							spawnedObjects.Add((GameObject)Instantiate(Fruit[indexOfBanana], DeterminePosition(i,true), Fruit[indexOfBanana].transform.rotation));
							
							_spwnedFruit = true;
						}
						
						if(_spawnSpaces[i] == 4 && !_spwnedVocab)
						{
							spawnedObjects.Add((GameObject)Instantiate(_vocabPickUp, DeterminePosition(i+3,true), _vocabPickUp.transform.rotation));				
							
							_spwnedVocab = true;
						}
					}
				}				
			}
						
			foreach(GameObject g in spawnedObjects)
			{
				g.transform.parent = _parentGround.transform;
			}
			
			_needTime = true;
		}
	}
	
	Vector3 DeterminePosition(int index, bool isBanana)
	{
		Vector3 spawnPosition = new Vector3();
		
		if(!_vocab)
		{
			// Obstacles take their prefab's x and y. Pickups use x of -5, 0 or 5, at the spawner's
			// height for indices 0 to 2 and at y 6 for indices 3 to 5. Every case keeps the
			// spawner's z.
			if(!isBanana)
			{			
				switch(index)
				{
				case 0:
					spawnPosition = new Vector3(ObstacleA.transform.position.x, ObstacleA.transform.position.y, this.transform.position.z);
				break;
				case 1:
					spawnPosition = new Vector3(ObstacleD.transform.position.x, ObstacleD.transform.position.y, this.transform.position.z);
				break;
				case 2:
					spawnPosition = new Vector3(ObstacleB.transform.position.x, ObstacleB.transform.position.y, this.transform.position.z);
					break;
				case 3:
					spawnPosition = new Vector3(ObstacleC.transform.position.x, ObstacleC.transform.position.y, this.transform.position.z);
				break;
				}
			}
			else
			{
				switch(index)
				{
				case 0:
					spawnPosition = new Vector3(-5f, this.transform.position.y, this.transform.position.z);
				break;
				case 1:
					spawnPosition = new Vector3(0, this.transform.position.y, this.transform.position.z);
				break;
				case 2:
					spawnPosition = new Vector3(5f, this.transform.position.y, this.transform.position.z);
				break;
				case 3:
					spawnPosition = new Vector3(-5f, 6, this.transform.position.z);
				break;
				case 4:
					spawnPosition = new Vector3(0, 6, this.transform.position.z);
				break;
				case 5:
				spawnPosition = new Vector3(5f, 6, this.transform.position.z);
				break;
				}	
			}
		}
		else
		{

			// While _vocab is set, the index is ignored: a gate goes to (-1, -1), and the finish
			// line goes to its prefab's x and y, 30 units beyond the spawner.
			if(!_endGame)
			{
				spawnPosition = new Vector3(-1, -1, this.transform.position.z);
			}

			else
			{
				spawnPosition = new Vector3(FinishLine.transform.position.x, FinishLine.transform.position.y, this.transform.position.z + 30);
			}
		}
		
		return spawnPosition;
	}
}
}
