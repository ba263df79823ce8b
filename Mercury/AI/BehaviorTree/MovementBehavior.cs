/*
 * Moves a CharacterController-driven character and tests whether it has reached a point.
 * MoveTowards turns the transform with LookAt and caps the step so one frame never passes the
 * target. It then adds vertical velocity and hands the result to the controller's Move. At and
 * AtIgnoreY are the arrival tests: At works in 3D against a chosen collider point, and AtIgnoreY
 * works in XZ with an optional stand-off distance. _verticalVelocity persists between calls, so
 * gravity builds up from frame to frame.
 */
using UnityEngine;
using Imagine.Interface.Framework;

namespace Imagine.Mercury.AI.BehaviorTree
{
    public abstract class MovementBehavior : Behavior
    {
        protected enum ColliderPoint
        {
            Bottom,
            Top,
            Center
        }

        private const float GRAVITY = -20f;
        /// <summary>
        /// Speeds are in units per second. The tolerances are arrival distances, for AtIgnoreY in
        /// the XZ plane and for At in 3D.
        /// </summary>
        protected const float DELTA_TOLERANCE_2D = 0.05f;
        protected const float DELTA_TOLERANCE = 0.3f;
        protected const float ROTATION_SPEED = 0.5f;
        protected const float GROUND_SPEED = 5.85f;
        protected const float CLIMB_SPEED = 2.5f;

        protected float _verticalVelocity;
        protected CharacterController _controller;
        protected Transform _transform;

        protected MovementBehavior(ILogger logger, string behaviorName, CharacterController controller, Transform transform) : base(logger, behaviorName)
        {
            _controller = controller;
            _transform = transform;
        }

        /// <summary>
        /// The target is lifted to the height of the point one unit ahead. The look point is
        /// halfway between that point ahead and the target, so each call turns only partway toward
        /// it.
        /// </summary>
        protected void LookAt(Vector3 point)
        {
            var self = new Vector3(point.x, _transform.forward.y + _transform.position.y, point.z);
            var mouthPos = Vector3.Lerp(_transform.position + _transform.forward, self, .5f);
            _transform.LookAt(mouthPos);
        }
        
        /// <summary>
        /// Measures the straight-line distance from point to the bottom, top or center of the
        /// controller capsule. For example, with height 2 and center (0,1,0), the bottom lands
        /// exactly at the transform's position.
        /// </summary>
        protected bool At(Vector3 point, float deltaTolerance = DELTA_TOLERANCE, ColliderPoint colliderPoint = ColliderPoint.Bottom)
        {
            Vector3 position;
            switch (colliderPoint)
            {
                case ColliderPoint.Top:
                    position = _transform.position + _controller.center + Vector3.up * _controller.height / 2;
                    break;
                case ColliderPoint.Center:
                    position = _transform.position + _controller.center;
                    break;
                default:
                    position = _transform.position + _controller.center  - Vector3.up * _controller.height / 2;
                    break;
            }

            var delta = (point - position).magnitude;
            return delta < deltaTolerance;
        }

        /// <summary>
        /// Compares positions in XZ only. The goal is pulled offset units from destination toward
        /// the character, so with offset 1 a character 1 unit away counts as arrived. Standing
        /// exactly on destination gives a zero direction, and the offset then has no effect.
        /// </summary>
        protected virtual bool AtIgnoreY(Vector3 destination, float offset = 0f)
        {
            var cat = new Vector2(_transform.position.x, _transform.position.z);
            var dest = new Vector2(destination.x, destination.z);
            var difference = (cat - dest).normalized;
            var destinationWithOffset = dest + difference * offset;
            return Vector2.Distance(cat, destinationWithOffset) < DELTA_TOLERANCE_2D;
        }

        protected void MoveTowards(Vector3 point, float speed = GROUND_SPEED, bool applyGravity = true)
        {
            LookAt(point);

            var walkDir = point - _transform.position;
            var amountToMove = 0f;
            // If a full step would pass the point, speed becomes distance over deltaTime so the
            // frame ends on it. For example, speed 5.85 at deltaTime 0.02 moves 0.117, and with
            // 0.05 left amountToMove becomes 2.5.
            if (speed * Time.deltaTime < walkDir.magnitude)
                amountToMove = speed;
            else
                amountToMove = walkDir.magnitude / Time.deltaTime;
            walkDir = walkDir.normalized * amountToMove;

            if(applyGravity)
            {
                // Simple gravity
                if (_controller.isGrounded)
                    _verticalVelocity = 0f;
                // When grounded the velocity restarts at zero, then -20 * deltaTime is added, so a
                // grounded character still gets a small downward push each frame.
                _verticalVelocity += GRAVITY * Time.deltaTime;
            }
            else
            {
                // Without gravity, the vertical part of the capped walk velocity is used directly,
                // so the character follows points above or below it.
                _verticalVelocity = walkDir.y;
            }

            _logger.Debug("VerticalVelocity: " + _verticalVelocity + _controller.isGrounded);
            var movement = new Vector3(walkDir.x, _verticalVelocity, walkDir.z);

            // walkDir and _verticalVelocity are per-second values, so the move is scaled by
            // deltaTime here.
            _controller.Move(movement * Time.deltaTime);
        }
    }
}
