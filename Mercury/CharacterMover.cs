/*
 * Moves a CharacterController-driven character toward world points and reports when it has
 * arrived. Each MoveTowards call first yaws the transform part way toward the point, then moves it
 * by a step that never passes the point. Gravity builds up in _verticalVelocity from one call to
 * the next. Movement and gravity are scaled by Time.deltaTime, so each call advances one frame of
 * motion. At and AtIgnoreY compare a point on the capsule, or the flat XZ position, against fixed
 * tolerances to tell when a target has been reached.
 */
using Imagine.Interface.Framework;
using UnityEngine;

namespace Imagine.Mercury
{
	public class CharacterMover : ICharacterMover
	{
		private const float GRAVITY = -20f;
		protected const float DELTA_TOLERANCE_2D = 0.05f;
		protected const float DELTA_TOLERANCE = 0.3f;
		protected const float ROTATION_SPEED = 0.5f;
		protected const float GROUND_SPEED = 5.85f;
		protected const float CLIMB_SPEED = 2.5f;

		/// <summary>
		/// Kept between MoveTowards calls so gravity accumulates while airborne; it is reset to
		/// zero whenever the controller reports grounded.
		/// </summary>
		protected float _verticalVelocity;
		protected CharacterController _controller;
		protected Transform _transform;

		public CharacterMover(ILogger logger, CharacterController controller, Transform transform)
		{
			_controller = controller;
			_transform = transform;
		}

		public Vector3 Velocity
		{
			get
			{
				return _controller.velocity;
			}
		}

		public Transform Transform
		{
			get
			{
				return _transform;
			}
		}

		public float DeltaTolerance
		{
			get 
			{
				return DELTA_TOLERANCE;
			}
		}

		public void TurnTowards(Vector3 point)
		{
			Vector3 lookVector = point - _transform.position;
			Quaternion lookRot = Quaternion.LookRotation(lookVector, _transform.up);
			Vector3 wantedEulerAngles = lookRot.eulerAngles;
			// Zeroing pitch and roll makes the character only yaw toward the point, even when the
			// point is above or below it.
			wantedEulerAngles.x = 0f;
			wantedEulerAngles.z = 0f;
			lookRot = Quaternion.Euler(wantedEulerAngles);
			// Each call closes half of the remaining angle, so 90 degrees off becomes 45, then
			// 22.5, whatever the frame time.
			Quaternion newRot = Quaternion.Lerp(_transform.rotation, lookRot, ROTATION_SPEED); // ROTATION_SPEED = 0.5
			_transform.rotation = newRot;
		}

		public float AngleBetween(Vector3 point)
		{
			return Vector3.Angle(_transform.forward, point - _transform.position);
		}

		public bool At(Vector3 point)
		{
			return At(point, DELTA_TOLERANCE, ColliderPoint.Bottom);
		}

		/// <summary>
		/// The tested point is the bottom, centre or top of the capsule, using height / 2 from the
		/// centre; with height 2 and center (0,1,0), Bottom is the transform position itself. The
		/// distance must be strictly under the tolerance.
		/// </summary>
		public bool At(Vector3 point, float deltaTolerance, ColliderPoint colliderPoint)
		{
			Vector3 myPoint;
			switch (colliderPoint)
			{
				case ColliderPoint.Top:
					myPoint = _transform.position + _controller.center + (Vector3.up * (_controller.height / 2));
					break;
				case ColliderPoint.Center:
					myPoint = _transform.position + _controller.center;
					break;
				default:
					myPoint = _transform.position + _controller.center - (Vector3.up * (_controller.height / 2));
					break;
			}

			var direction = point - myPoint;
			var distance = direction.magnitude;
			return distance < deltaTolerance;
		}

		public bool AtIgnoreY(Vector3 destination)
		{
			return AtIgnoreY(destination, 0f);
		}

		/// <summary>
		/// Compares flat XZ distance to a spot pulled back offset units from the destination toward
		/// the character; character (0,0), destination (3,0), offset 1 gives reach (2,0), true only
		/// within 0.05 of it. If both positions coincide, the zero vector normalizes to zero and
		/// reach equals the destination.
		/// </summary>
		public virtual bool AtIgnoreY(Vector3 destination, float offset)
		{
			Vector2 myXZPos = new Vector2(_transform.position.x, _transform.position.z);
			Vector2 destinationXZPos = new Vector2(destination.x, destination.z);
			Vector2 xZDirection = (myXZPos - destinationXZPos).normalized;
			Vector2 reach = destinationXZPos + (xZDirection * offset); // weird because we don't want our character (who is a bit 'fat') to overlap with the destinationXZPos, who is also a bit 'fat'

			var xZDistance = Vector2.Distance(myXZPos, reach);
			return xZDistance < DELTA_TOLERANCE_2D;
		}


		public void MoveTowards(Vector3 point)
		{
			MoveTowards(point, GROUND_SPEED, true);
		}

		public void MoveTowards(Vector3 point, float speed, bool applyGravity)
		{
			TurnTowards(point);

			Vector3 direction = (point - _transform.position);
			// This is so that the CharacterController doesn't move past the spot you just said to go to.
			var change = 0f;
			// With speed 5.85 and deltaTime 0.02 the step is 0.117; if only 0.05 remains, change
			// becomes 2.5 so the step lands exactly on the point.
			if (speed * Time.deltaTime < direction.magnitude)
			{
				change = speed;
			}
			else
			{
				change = direction.magnitude / Time.deltaTime;
			}
			direction = direction.normalized * change;
			if (applyGravity)
			{
				// After the reset one frame of gravity is still added (-20 * 0.02 = -0.4), so the
				// next Move still pushes down into the ground.
				if (this.IsGrounded())
				{
					_verticalVelocity = 0;
				}
				_verticalVelocity += GRAVITY * Time.deltaTime;
			}
			else
			{
				// Without gravity the vertical motion follows the clamped direction, so the
				// character moves straight to the point in 3D.
				_verticalVelocity = direction.y;
			}
			
			Vector3 moveVector = new Vector3(direction.x, _verticalVelocity, direction.z);
			_controller.Move(moveVector * Time.deltaTime);
		}

		/// <summary>
		/// MoveTowards relies on this as its only ground check.
		/// </summary>
		protected virtual bool IsGrounded()
		{
			return _controller.isGrounded;
		}
	}
}
