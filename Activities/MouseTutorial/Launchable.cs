/*
 * Flies a launched object along an arc computed from launch time, initial velocity and gravity,
 * not through physics. It also records its velocity each frame. A left-button release during
 * flight, outside pre-game, calls SpecialAbilityTriggered once for subclasses.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Activities.MouseTutorial
{
	public class Launchable : MonoBehaviour
	{
		[Inject]
		private MouseTutorialGame _game;

		private float _launchStartTime;
		private Vector3 _originalVelocityVector;
		protected Vector3 _currentVelocityVector;
		private bool _launched;

		private Vector3 _launchLocation;

		protected bool _specialAbilityTriggred;

		public float VisulaizerRotationX;
		public float VisulaizerRotationY;
		public float VisulaizerRotationZ;

		protected virtual void Update()
		{
			if (_launched)
			{
				// The flag is set before the call, so the ability fires at most once per object.
				if (Input.GetMouseButtonUp(0) && _specialAbilityTriggred == false && _game.State != GameState.PreGame)
				{
					_specialAbilityTriggred = true;
					SpecialAbilityTriggered();
				}

				float timeOfTrajectory = Time.time - _launchStartTime;

				Vector3 oldPos = transform.position;

				// Position is recomputed from elapsed time each frame rather than accumulated, so
				// the frame rate does not change the path.
				transform.position = _launchLocation + _originalVelocityVector*timeOfTrajectory + Mathf.Pow(timeOfTrajectory, 2)*Physics.gravity;

				// Velocity is estimated from the last frame's movement; BananaSplit reads it when
				// splitting.
				_currentVelocityVector = (transform.position - oldPos) / Time.deltaTime;
			}
		}

		public void Launch(Vector3 force, Vector3 launchLocation)
		{
			_launchStartTime = Time.time;
			_originalVelocityVector = force;
			_launched = true;
			_launchLocation = launchLocation;
		}

		protected virtual void SpecialAbilityTriggered()
		{
		   
		}
	}
}
