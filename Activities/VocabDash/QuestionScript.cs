/*
 * Holds a question gate in place while the player answers it. When the player passes the gate's z,
 * or enters its trigger, the player's Movement is switched into _answeringQuestion. The gate's
 * ConstantForce is then zeroed and its z is pinned each frame. When _isRight is true, the player
 * is released, Spawner._needTime is set so the spawn timer restarts, and the gate destroys itself.
 * needOpen swings the two doors in opposite directions.
 */
using UnityEngine;

namespace Imagine.Activities.VocabDash
{
public class QuestionScript : MonoBehaviour 
{
	private bool _doingAQues;
	private bool _isRight;
	private bool _choseA;
	private bool _choseB; 
	private bool _choseC;
	private bool _choseD;
	private int _timesIncorrect;
	private string _selectedString ="";
	private string _theQuestion;
	private string _choiceA;
	private string _choiceB;
	private string _choiceC;
	private string _choiceD;	
	private float _zPosAtImpact;
	private Spawner _mySpawner;
	private Movement _playerMovement;
	
	public GameObject door1;
	public GameObject door2;
		
	public bool needOpen;
	
	public float rotationRate = 3f;
	private float _door1Rot;
	private float _door2Rot;
	
	private GameObject player;
	private bool _pastGate;
	
	
	// Use this for initialization
	void Start () 
	{
		_mySpawner = (Spawner)GameObject.FindWithTag("Spawn").GetComponent(typeof(Spawner));	
		player = GameObject.FindGameObjectWithTag("Player");
	}
	
	// Update is called once per frame
	void Update () 
	{
		// need a number that is a bit before the collider of the gameobject
		if(player.transform.position.z >  this.gameObject.transform.position.z && !_pastGate)
		{
			// _pastGate makes the z check fire only once per gate.
			_pastGate = true;
			// Pins the gate one unit further along z than it was when passed.
			_zPosAtImpact = (this.gameObject.transform.position.z +1);
			_doingAQues = true;	
			_playerMovement = (Movement)player.GetComponent(typeof(Movement));
			_playerMovement._answeringQuestion = true;	
		}
		
		if(_doingAQues)
		{	
			this.gameObject.GetComponent<ConstantForce>().force = Vector3.zero;	
			this.gameObject.transform.position = new Vector3(this.gameObject.transform.position.x, this.transform.position.y, _zPosAtImpact);

			if(_isRight)
			{			
				_playerMovement._answeringQuestion = false;
				_mySpawner._needTime = true;
				Destroy(this.gameObject);				
			}
		}
		
		
		if(needOpen)
		{
			OpenSesame();
		}
	}
	
	void OpenSesame()
	{
		// The offset accumulates and is added to the current angle each frame, so the doors turn
		// faster the longer they open.
		_door1Rot += rotationRate*Time.deltaTime;
		_door2Rot -= rotationRate*Time.deltaTime;
		
		if(rotationRate != 0f)
		{
			door1.transform.localEulerAngles = new Vector3(door1.transform.localEulerAngles.x, door1.transform.localEulerAngles.y + _door1Rot, door1.transform.localEulerAngles.z);
			door2.transform.localEulerAngles = new Vector3(door2.transform.localEulerAngles.x, door2.transform.localEulerAngles.y + _door2Rot, door2.transform.localEulerAngles.z);	
		}
	}
	
	public void DetroyMe()
	{
		Destroy(this.gameObject);	
	}
	
	private void OnTriggerEnter (Collider collided)
	{	
		if(collided.gameObject.tag == "Player")
		{
			// Unlike the z check in Update, this pins the gate at its exact z.
			_zPosAtImpact = this.gameObject.transform.position.z;
			_doingAQues = true;
			_playerMovement = (Movement)collided.gameObject.GetComponent(typeof(Movement));
			_playerMovement._answeringQuestion = true;					
		}
	}
}
}
