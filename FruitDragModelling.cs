/*
 * Demonstrates dragging a fruit. It carries Fruit as a child of this cursor object, moving after a
 * delay from just beside the fruit to EndPosition. After a final wait, it hides itself and puts
 * the fruit back under its original parent at its original position. Setting Simulate starts a
 * run.
 */
using Imagine.Activities.MouseTutorial;
using UnityEngine;

public class FruitDragModelling : MonoBehaviour, ICursorModelling
{
	public Transform EndPosition;
	public Transform Fruit;
	public float TimeToWaitBefore;
	public float TimeToTake;
	public float TimeToWaitAtEnd;

	public bool Simulate;

	private float _startTimer;
	private float _moveTimer;
	private float _endTimer;
	private Transform _oldParent;
	private Vector3 _oldPosition;
	private bool _modelling;
	private Vector3 _originalPosition;
	private Vector3 _targetPosition;

	void Start()
	{
		// The fruit's parent and position are captured once at Start and restored after every run.
		_oldParent = Fruit.transform.parent;
		_oldPosition = Fruit.transform.position;
	}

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

			// With TimeToTake 1.5 and 0.75 s of moving, the cursor is halfway along.
			float percentage = Mathf.Min(1, _moveTimer/TimeToTake);

			transform.position = _originalPosition + (_targetPosition - _originalPosition)*percentage;

			// The end wait only counts after the move is complete, since percentage is clamped at
			// 1.
			if (percentage > 0.99f)
			{
				_endTimer += Time.deltaTime;

				if (_endTimer > TimeToWaitAtEnd)
				{
					_modelling = false;
					Hide();
					Fruit.parent = _oldParent;
				    Fruit.position = _oldPosition;
				}
			}
		}
	}

	public void DoModelling()
	{
		_modelling = true;
		_moveTimer = 0;
		_endTimer = 0;
		transform.position = new Vector3(Fruit.position.x + 0.3f, Fruit.position.y - 0.3f, Fruit.position.z - 10);
		_originalPosition = transform.position;
		_targetPosition = new Vector3(EndPosition.position.x, EndPosition.position.y, _originalPosition.z);
		// Parenting makes the fruit follow the cursor for the whole move.
		Fruit.parent = transform;
	}

	public void Hide()
	{
		transform.position = Vector3.one*1000;
	}
}
