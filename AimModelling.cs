/*
 * Demonstrates aiming. After a delay, it moves this cursor object in a straight line from just
 * below the launch node to EndPosition over TimeToTake. Each frame it feeds its screen position to
 * LaunchNode.DoMouseAim. After a final wait, it hides itself and resets the aim. Setting Simulate
 * starts a run.
 */
using Imagine.Activities.MouseTutorial;
using UnityEngine;
using Zenject;

public class AimModelling : MonoBehaviour, ICursorModelling
{
	public Transform EndPosition;
	public float TimeToWaitBefore;
	public float TimeToTake;
	public float TimeToWaitAtEnd;

	public bool Simulate;

	[Inject]
	private Camera _camera;

	[Inject]
	private LaunchNode _launchNode;

	private float _startTimer;
	private float _moveTimer;
	private float _endTimer;
	private bool _modelling;
	private Vector3 _originalPosition;
	private Vector3 _targetPosition;

	void Update()
	{
		if (Simulate)
		{
			Simulate = false;
			DoModelling();
		}

		if (_modelling)
		{
			_startTimer += Time.deltaTime;

			if (_startTimer < TimeToWaitBefore)
				return;

			_moveTimer += Time.deltaTime;

			// Progress is linear and clamped at 1. With TimeToTake 2, after 0.5 s of moving, the
			// cursor is a quarter of the way along.
			float percentage = Mathf.Min(1, _moveTimer / TimeToTake);

			transform.position = _originalPosition + (_targetPosition - _originalPosition) * percentage;

			_launchNode.DoMouseAim(_camera.WorldToScreenPoint(transform.position));

			// The end wait only starts counting once the move is complete.
			if (percentage > 0.99f)
			{
				_endTimer += Time.deltaTime;

				if (_endTimer > TimeToWaitAtEnd)
				{
					_modelling = false;
					Hide();
					_launchNode.ResetAim();
				}
			}
		}
	}

	public void DoModelling()
	{
		_modelling = true;
		_moveTimer = 0;
		_endTimer = 0;
	    // Starts 0.3 below the node and 10 less in z. The target keeps this z, so the move stays
	    // in one plane.
	    transform.position = new Vector3(_launchNode.transform.position.x, _launchNode.transform.position.y - 0.3f, _launchNode.transform.position.z - 10);
		_originalPosition = transform.position;
		_targetPosition = new Vector3(EndPosition.position.x, EndPosition.position.y, _originalPosition.z);
	}

	public void Hide()
	{
		// Parks the cursor far away at (1000, 1000, 1000) rather than disabling it.
		transform.position = Vector3.one * 1000;
	}
}
