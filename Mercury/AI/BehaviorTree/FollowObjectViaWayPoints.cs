/*
 * Chases a GameObject stored in the context by repeatedly re-aiming the path of the base
 * RunToLocationViaWaypoints behavior. After a short reaction delay, each Update measures how far
 * the object moved in the last frame. While it moves, the path goes to a predicted position ahead
 * of it; once it stops, a single path is computed to where it rests. The base Update then moves
 * along the path. Its Success counts only when the object has stopped, so the chase keeps running
 * while the target moves.
 */
using Imagine.Interface.Framework;
using Imagine.Mercury.JungleHabitat;
using Imagine.Unity3D.SimplyAStar;
using UnityEngine;

namespace Imagine.Mercury.AI.BehaviorTree
{
    public class FollowObjectViaWayPoints : RunToLocationViaWaypoints
    {
        /// <summary>
        /// Seconds after start during which the follower only tracks the object's position without
        /// chasing it.
        /// </summary>
        private const float REACTION_TIME = 0.2f;

        private GameObject _objectToFollow;

        private Vector3 _objectLastPosition;
        /// <summary>
        /// The object's displacement over the last frame, used as its velocity sample.
        /// </summary>
        private Vector3 _travelledLastFrame;

        private bool _objectStopped;
        private float _reactionTimer;
        /// <summary>
        /// Keeps the resting-place path from being recalculated every frame while the object stays
        /// still.
        /// </summary>
        private bool _restingPlacePathCalculated;

        private bool _animationStarted;

        public FollowObjectViaWayPoints(ILogger logger, string behaviorName, Animator animator, ICharacterMover mover, IPathFinder pathFinder) : base(logger, behaviorName, animator, mover, pathFinder)
        {
        }

        protected override void OnInitialize()
        {
            _objectToFollow = (GameObject)Context[MonkeyContextKeys.ObjectToFollow_GameObject.ToString()];

            // With no object the fields are not reset, and Update returns Failure.
            if (_objectToFollow == null)
                return;

            _objectLastPosition = Vector3.zero;
            _reactionTimer = 0;
            _animationStarted = false;
        }

        protected override Status Update()
        {
            if (_objectToFollow == null)
                return Status.Failure;

            _reactionTimer += Time.deltaTime;
            if (_reactionTimer < REACTION_TIME)
            {
                _objectStopped = false;
                // Refreshing the last position here keeps the first sample after the delay to one
                // frame's movement.
                _objectLastPosition = _objectToFollow.transform.position;
                _restingPlacePathCalculated = false;
                return Status.Running;
            }

            // The running animation starts once per run, and only if the follower is not already
            // at the object.
            if (!_mover.AtIgnoreY(_objectToFollow.transform.position) && !_animationStarted)
            {
                _animationStarted = true;
                _animator.CrossFade(MonkeyAnimations.Running.ToString(), 0.1f);
            }

            _travelledLastFrame = _objectToFollow.transform.position - _objectLastPosition;
            // Less than 0.01 units of horizontal movement in a frame counts as stopped.
            _objectStopped = new Vector2(_travelledLastFrame.x, _travelledLastFrame.z).magnitude < 0.01f;

            _objectLastPosition = _objectToFollow.transform.position;

            if (!_objectStopped)
            {
                // Any movement clears the flag, so a fresh resting path is computed when the
                // object stops again.
                _restingPlacePathCalculated = false;
                var distanceToTarget = (_mover.Transform.position - _objectToFollow.transform.position).magnitude;
                // Distance divided by the sum of the object's and mover's speeds approximates the
                // time until they meet, in seconds.
                distanceToTarget /= (_travelledLastFrame.magnitude/Time.deltaTime + _mover.Velocity.magnitude);

                // With distance 4, object speed 1, mover speed 3 the factor is 1, so the target is
                // one second of the object's movement ahead of the object.
                var estimatedPos = (_travelledLastFrame / Time.deltaTime) * distanceToTarget + _objectToFollow.transform.position;

                // A zero Time.deltaTime can make the divisions produce NaN; the object's current
                // position is then used.
                if (float.IsNaN(estimatedPos.x) || float.IsNaN(estimatedPos.y) || float.IsNaN(estimatedPos.z))
                {
                    _logger.Error("The object to follow has an invalid estimated position (NaN).");
                    estimatedPos = _objectLastPosition;
                }

                // The target keeps the mover's own height.
                estimatedPos = new Vector3(estimatedPos.x, _mover.Transform.position.y, estimatedPos.z);
                CalculatePath(estimatedPos);
            }
            else if (!_restingPlacePathCalculated)
            {
                _restingPlacePathCalculated = true;
                CalculatePath(new Vector3(_objectLastPosition.x, _mover.Transform.position.y, _objectLastPosition.z));
            }
            
            var status = base.Update();

            if (status == Status.Success)
            {
                if (_objectStopped)
                {
                    return Status.Success;
                }
                // The follower reached the predicted point but the object is still moving, so the
                // chase continues.
                return Status.Running;
            }

            return status;
        }

    }
}
