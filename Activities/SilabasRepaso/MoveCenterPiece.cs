/*
 * Drives a slingshot-style launcher. Update pulls the piece back to a fixed pose and holds it
 * there; while IsPressed is set, it draws a predicted ballistic path with a line renderer and
 * seven marker objects. On release (IsPressedUp), the ball is launched with physics only if
 * MainGameController reports a highlighted box. IsPressed and Pullback are set by other code; this
 * class clears Pullback and IsPressedUp itself. Blink pulses the piece's colour independently of
 * the launch state.
 */
using UnityEngine;

namespace Imagine.Activities.SilabasRepaso
{
	// After MainGameController (order 1), which reads IsPressedUp before this Update clears it.
	[DefaultExecutionOrder(2)]
	public class MoveCenterPiece : MonoBehaviour {
		
		public GameObject Ball;
		public LineRenderer TrajectoryLine;
		
		/// <summary>
		/// Launch velocity is the pull vector scaled by BallSpeed and by its own length, so speed
		/// grows with the square of the pull: a 0.5 unit pull gives 0.5 × 30 × 0.5 = 7.5 units per
		/// second.
		/// </summary>
		const float BallSpeed = 30.0f;
		const int SimulateSpeed = 2;
		public bool Pullback;
		public bool IsPulledBack;
		public bool IsPressed;
		public bool IsPressedUp;
		public bool IsShot;
		
		public Vector3 StartPosition = new Vector3 (0f, 0.05f, 0f);
		public Vector3 FinalPosition;
		
		public bool CheckIfBlinkingForPause = false;
		public bool Paused = false;
		/// <summary>
		/// Eight predicted trajectory points; the seven tip objects sit on the last seven of them.
		/// </summary>
		readonly Vector3[] _segments = new Vector3[8];
		
		public GameObject TipOfLine;
		public GameObject TipOfLine2;
		public GameObject TipOfLine3;
		public GameObject TipOfLine4;
		
		
		public GameObject TipOfLine5;
		public GameObject TipOfLine6;
		public GameObject TipOfLine7;
		
		private Vector3 _forceVector;
		private float _distance;
		private Vector3 _segmentVelocity;
		
		private MainGameController _mainGameController;	
		public GameObject CoconutHighlight;
		
		private bool _isBlinking;
		
		// Use this for initialization
		void Start () 
		{
			SetLineVisibility(false);
			_mainGameController = (MainGameController)GameObject.Find("MainGameController").GetComponent(typeof(MainGameController));
		}
		
		
		
		// Update is called once per frame
		void Update () 
		{
			// While pullback is requested, the piece moves toward the fixed pulled-back pose at 2
			// units per second, with its spring disabled and its body kinematic so physics does
			// not drag it forward.
			if (Pullback)
			{	
				float step = 2.0f*Time.deltaTime;
				transform.position = Vector3.MoveTowards(transform.position, new Vector3(0f, -0.3333f, -0.6666f), step);
				GetComponent<SpringJoint>().spring = 0;
				GetComponent<Rigidbody>().isKinematic = true;

			}
			
			// MoveTowards returns the target exactly once the remaining distance is within one
			// step, so this test eventually passes.
			if (transform.position == new Vector3 (0f, -0.3333f, -0.6666f) && Pullback)
			{
				Pullback = false;
				IsPulledBack = true;
			}
			
			if (IsPulledBack && !IsShot)
			{
				// Until the shot, y and z stay pinned to the pulled-back pose and only the current
				// x is kept.
				transform.position = new Vector3(transform.position.x, -0.3333f, -0.6666f);
			}
			
			FinalPosition = transform.position;
			
			if (IsPressed)
			{			
				// The force points from the current position back toward StartPosition, opposite
				// to the pull.
				_forceVector = StartPosition - FinalPosition;
				_distance = Vector3.Distance(StartPosition, FinalPosition);
				DisplayTrajectoryLineRenderer();
				
			}
			
			if(Ball != null && IsShot == false)
			{
				// Until the shot, the ball rides 0.3 units behind the piece along z.
				Ball.transform.position = new Vector3 (transform.position.x, transform.position.y, transform.position.z - 0.3f);
			}
			
			if (IsPressedUp)
			{
				// Cleared at once so each release is handled in a single frame.
				IsPressedUp = false;
				SetLineVisibility(false);
				
				
				// A release with no highlighted box only hides the line; the piece stays pulled
				// back and can be released again.
				if(_mainGameController.BoxIsHighlighted)
				{
					IsShot = true;			
					IsPulledBack = false;

					Ball.GetComponent<Rigidbody>().isKinematic = false;
					Ball.GetComponent<Rigidbody>().useGravity = true;
					// Same formula as the preview in DisplayTrajectoryLineRenderer, so the ball
					// follows the drawn path.
					Ball.GetComponent<Rigidbody>().velocity = new Vector3(_forceVector.x, _forceVector.y, _forceVector.z) * BallSpeed * _distance;
					
					TipOfLine.transform.position = new Vector3(0, 0, 0);
					TipOfLine2.transform.position = new Vector3(0, 0, 0);
					TipOfLine3.transform.position = new Vector3(0, 0, 0);
					TipOfLine4.transform.position = new Vector3(0, 0, 0);
					
					TipOfLine5.transform.position = new Vector3(0, 0, 0);
					TipOfLine6.transform.position = new Vector3(0, 0, 0);
					TipOfLine7.transform.position = new Vector3(0, 0, 0);
				}
				
				
			}
		}
		
		public void SetLineVisibility(bool active)
		{
			if(TrajectoryLine != null)
			{
				TrajectoryLine.enabled = active;
			}
			
			// Needs a scene object named TrajectoryLine; its child renderers are toggled together
			// with the line renderer.
			GameObject trajectoryLine = GameObject.Find("TrajectoryLine");
			Renderer[] trajectoryLines = trajectoryLine.GetComponentsInChildren<Renderer>();
			foreach(Renderer renderer in trajectoryLines)
			{
				renderer.enabled = active;
			}
		}
		
		void DisplayTrajectoryLineRenderer()
		{
			SetLineVisibility(true);
			_segments[0] = Ball.transform.position;
			_segmentVelocity = new Vector3(_forceVector.x, _forceVector.y, _forceVector.z) * BallSpeed * _distance;
			
			for (int i = 1; i < _segments.Length; i++)
			{
				
				// Each point is five fixed steps further in time; with a fixedDeltaTime of 0.02 s,
				// point i lies at i × 0.1 s, so the preview spans 0.7 s of flight under p0 + v·t +
				// ½·g·t².
				float elapsedTime = i * Time.fixedDeltaTime * 5f; 
				_segments[i] = _segments[0] + _segmentVelocity * elapsedTime + 0.5f * Mathf.Pow(elapsedTime, 2) * Physics.gravity;
				
			}
			
			TrajectoryLine.SetVertexCount(_segments.Length);
			for (int i = 0; i < _segments.Length; i++)
			{
				TrajectoryLine.SetPosition(i, _segments[i]);
			}
			
			if(TipOfLine != null && !IsShot)
			{
				// Tips fill the points from the end backward, and each of the first four faces the
				// next one toward the start, so the markers follow the curve.
				TipOfLine.transform.position = _segments[_segments.Length - 1];
				TipOfLine.transform.LookAt(TipOfLine2.transform.position);
			}
			
			if(TipOfLine2 != null && !IsShot)
			{
				TipOfLine2.transform.position = _segments[_segments.Length - 2];
				TipOfLine2.transform.LookAt(TipOfLine3.transform.position);
			}
			
			if(TipOfLine3 != null && !IsShot)
			{
				TipOfLine3.transform.position = _segments[_segments.Length - 3];
				TipOfLine3.transform.LookAt(TipOfLine4.transform.position);
			}
			
			if(TipOfLine4 != null && !IsShot)
			{
				TipOfLine4.transform.position = _segments[_segments.Length - 4];
				TipOfLine4.transform.LookAt(TipOfLine5.transform.position);
			}
			
			
			if(TipOfLine5 != null && !IsShot)
			{
				TipOfLine5.transform.position = _segments[_segments.Length - 5];
			}
			
			if(TipOfLine6 != null && !IsShot)
			{
				TipOfLine6.transform.position = _segments[_segments.Length - 6];
			}
			
			if(TipOfLine7 != null && !IsShot)
			{
				TipOfLine7.transform.position = _segments[_segments.Length - 7];
			}
			
		}
		
		/// <summary>
		/// Stopping restores the base colour on materials 0 and 1 and hides CoconutHighlight, so
		/// the renderer needs at least two materials.
		/// </summary>
		public void Blink(bool active)
		{
			if (active)
			{
				
				if (IsInvoking("SetBlink") == false)
				{
					InvokeRepeating("SetBlink", 0f, 0.5f);
					CheckIfBlinkingForPause = true;
				}
			} 
			else
			{
				if (IsInvoking("SetBlink"))
				{
					CheckIfBlinkingForPause = false;
					CancelInvoke("SetBlink");
					_isBlinking = false;
					GetComponent<Renderer>().materials[0].SetColor("_Color", new Color (0.71f, 0.65f, 0.42f));
					GetComponent<Renderer>().materials[1].SetColor("_Color", new Color (0.71f, 0.65f, 0.42f));
					CoconutHighlight.GetComponent<Renderer>().enabled = false;
					
				}
			}
		}
		
		/// <summary>
		/// Alternates every half second between an orange tint with the highlight shown and the
		/// base colour with it hidden.
		/// </summary>
		void SetBlink()
		{
			if (_isBlinking)
			{
				
				_isBlinking = false;
				GetComponent<Renderer>().materials[0].SetColor("_Color", new Color (1f, 0.65f, 0));
				GetComponent<Renderer>().materials[1].SetColor("_Color", new Color (1f, 0.65f, 0));
				CoconutHighlight.GetComponent<Renderer>().enabled = true;
				
			} else
			{
				_isBlinking = true;
				GetComponent<Renderer>().materials[0].SetColor("_Color", new Color (0.71f, 0.65f, 0.42f));
				GetComponent<Renderer>().materials[1].SetColor("_Color", new Color (0.71f, 0.65f, 0.42f));
				CoconutHighlight.GetComponent<Renderer>().enabled = false;
			}
		}
	}
}
