/*
 * Moves the player between lanes and through jumps. Setting IsNewInput together with
 * _lastKeyPressed starts a move. Update then calls Move every frame until the player reaches the
 * target lane or a jump ends, as long as no question is open and the game is not paused. While
 * _answeringQuestion is true, the player is pinned to its start position and plays the wave
 * animation. _isFlashing blinks the character mesh for about a second.
 */
using UnityEngine; 
using QuaviTix;
using KeyCode = UnityEngine.KeyCode;

namespace Imagine.Activities.VocabDash
{
public class Movement : MonoBehaviour
{
	GameObject _lePlayer;	
	public Transform[] RunLanes;
	
	private int _targetLane;
	public float _rightPos = 4.5f;
	public float _leftPos = -6.3f;
	
	public bool _areHit;
	public int _fruit = 0;
	public bool _answeringQuestion = true;
	private float _flashCnt = 0;
	float j = 0f;
	bool _on = false;
	
	public bool _needPickUp = false;
	public bool _needVocab = false;
	
	[HideInInspector] public bool _vocabHit = false;
	public bool _isFlashing = false;
	
	private float MoveSpeed = 30f;
	public bool IsMoving {get; private set;}
	public bool IsNewInput;
	public bool IsJumping;
	public bool _couldBeSwipe = false;
	private float t = 0;
	public float p = 0f;
	public KeyCode _lastKeyPressed;
	private Vector2 startPos;
	private Vector2 endPos;

	private Vector3 beginningPos;
	
	public bool _touchScreen;
	
	public bool paused;
	

	void Start() 
	{
		_lePlayer = GameObject.FindGameObjectWithTag("Player");
		beginningPos = transform.position;
		// Starts in the middle lane: with 3 lanes, 3 / 2 = 1.
		_targetLane = RunLanes.Length / 2;
	}
	
	void Update () 
	{
		if(_lePlayer != null && !_answeringQuestion && !paused)
		{	
			// IsMoving latches, so Move keeps being called after the input frame until something
			// clears the flag.
			if(IsNewInput){IsMoving = true;}			
			if(IsMoving) { Move(_lastKeyPressed);}
						
		}
		
		if(IsJumping && !paused)
		{
			t=t + Time.deltaTime;
			BoxCollider bc = this.GetComponent<BoxCollider>();
			// The collider center is lifted while the jump plays and lowered back to 0.15 once t
			// passes the Jump clip's length.
			bc.center = new Vector3(0f, 1.2f, 0.1f);
			if(t >= this.GetComponent<Animation>()["Jump"].length)
			{
				IsJumping = false;
				this.GetComponent<Animation>().Play("Run");
				bc.center = new Vector3(0f, 0.15f, 0.1f);
				this.transform.GetComponent<Rigidbody>().velocity = Vector3.zero; 
				IsMoving = false;
				t = 0;
				
			}
		}
				
		if(_couldBeSwipe)
		{
			// _couldBeSwipe lapses once p has counted up to one second.
			p=p + Time.deltaTime;
			if(p>= 1.0)
			{
				_couldBeSwipe = false;
			}
		}
		
		if(_answeringQuestion)
		{
			this.GetComponent<Animation>().Play("Wave");
			this.transform.position = beginningPos;
			this.transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
		
		if(!_answeringQuestion && !IsJumping)
		{
			this.GetComponent<Animation>().Play("Run");
		}
		
		// Pausing sets the jump clip's speed to 0. t also stops, since it only advances when not
		// paused, so a resumed jump keeps its remaining time.
		if(paused && IsJumping)
		{
			this.GetComponent<Animation>()["Jump"].speed = 0;	
		}
		
		if(!paused && IsJumping)
		{
			this.GetComponent<Animation>()["Jump"].speed = 1;	
		}
		
		
		if(_isFlashing)
		{
			_flashCnt = _flashCnt +Time.deltaTime;
			j = j + Time.deltaTime;
			
			// The mesh renderer toggles every 0.2 s until _flashCnt passes 1 s.
			if(j > .2f)
			{
				if(_on)
				{
					this.gameObject.GetComponentInChildren(typeof(SkinnedMeshRenderer)).GetComponent<Renderer>().enabled = true; 
					_on = false;
					j = 0;
				}
				else
				{
					this.gameObject.GetComponentInChildren(typeof(SkinnedMeshRenderer)).GetComponent<Renderer>().enabled = false; 
					_on = true;
					j = 0;
				}				
			}
			// Ending forces the renderer back on, so the flash finishes with the mesh visible.
			if(_flashCnt > 1f){ 
				this.gameObject.GetComponentInChildren(typeof(SkinnedMeshRenderer)).GetComponent<Renderer>().enabled = true;
				_flashCnt = 0;
				_isFlashing = false;}
		}		
	}
	
	public void LoseFruit()
	{
		var particle = GetComponentInChildren<ParticleSystem>();
		if(particle != null)
		{
			particle.Play(true);
		}
	}	
	
	void Move(KeyCode theDirection)
	{
		switch(theDirection)
		{			
		case KeyCode.UpArrow:
			this.GetComponent<Animation>().Play("Jump");
			IsJumping = true;
			break;
					
		case KeyCode.LeftArrow:	
			// The lane index changes only on the input frame; later frames just slide toward that
			// lane.
			if(IsNewInput)
				--_targetLane;
			
			// don't go past first lane!
			if(_targetLane < 0)
				_targetLane = 0;
			// Steps MoveSpeed units per second and clamps at the lane's x, which also ends the
			// move.
			float posL = transform.position.x - MoveSpeed*Time.deltaTime;
			// don't go past new lane!
			if(posL < RunLanes[_targetLane].position.x)
			{
				posL = RunLanes[_targetLane].position.x;
				IsMoving = false;
			}
			
			transform.position = new Vector3(posL,transform.position.y,transform.position.z);
			break;
		
		case KeyCode.RightArrow:
			if(IsNewInput)
				++_targetLane;
			
			// don't go past last lane!
			if(_targetLane > RunLanes.Length-1)
				_targetLane = RunLanes.Length-1;
			float posR = transform.position.x + MoveSpeed*Time.deltaTime;
		
			// don't go past new lane!
			if(posR > RunLanes[_targetLane].position.x)
			{
				posR = RunLanes[_targetLane].position.x;
				IsMoving = false;
			}
			transform.position = new Vector3(posR,transform.position.y,transform.position.z);
			break;
		}
		// Because IsNewInput is cleared after the first frame, one press shifts at most one lane.
		IsNewInput = false; // always reset!
	}
}
}
