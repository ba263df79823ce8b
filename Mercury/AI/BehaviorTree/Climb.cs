/*
 * Moves a character up the climbable tree stored in the context, following its waypoints.
 * OnInitialize reads the waypoints and trunk radius, resets the index and triggers the Climb
 * animation. Each Update first skips waypoints already below the character. It then heads for a
 * point on the trunk's surface beside the current waypoint, or for the last waypoint itself, and
 * advances when the mover reports arrival. Moving past the last waypoint returns Success.
 */
using Imagine.Interface.Framework;
using Imagine.Mercury.JungleHabitat;
using UnityEngine;

namespace Imagine.Mercury.AI.BehaviorTree
{
    public class Climb : Behavior
    {
        protected const float CLIMB_SPEED = 2.5f;

        private Animator _animator;
        private ICharacterMover _mover;

        private Transform[] _climbPath;
        private float _trunkRadius;

        /// <summary>
        /// Index of the waypoint being climbed toward.
        /// </summary>
        private int _index;


        public Climb(ILogger logger, string behaviorName, Animator animator, ICharacterMover mover) : base(logger, behaviorName)
        {
            _animator = animator;
            _mover = mover;
        }

        protected override void OnInitialize()
        {
            var tree = (IClimbable)Context[MonkeyContextKeys.TreeToClimb_IClimbable.ToString()];
            _climbPath = tree.ClimbPath.Waypoints;
            _trunkRadius = tree.TrunkRadius;
            _index = 0;
            _animator.SetTrigger(MonkeyAnimations.Climb.ToString());
        }

        protected override Status Update()
        {
           // Skips waypoints already below the character, but never past the last one.
           while (_index < _climbPath.Length - 1 && _climbPath[_index].position.y < _mover.Transform.position.y)
           {
               _index++;
           }

           Vector3 moveTowards;
           // The final waypoint is approached directly rather than offset onto the trunk surface.
           if (_index == _climbPath.Length - 1)
           {
               moveTowards = _climbPath[_index].position;
           }
           else
           {
               var treeTrunkPos = _climbPath[_index].position;
               var trunkToMonkey = _mover.Transform.position - treeTrunkPos;
               // Only the horizontal offset counts: with the trunk waypoint at (0,5,0), the
               // character at (2,4,0) and radius 0.5, the target is (0.5,5,0).
               trunkToMonkey.y = 0;
               trunkToMonkey = trunkToMonkey.normalized;

               moveTowards = treeTrunkPos + trunkToMonkey * _trunkRadius;
           }

           _mover.MoveTowards(moveTowards, CLIMB_SPEED);

           if (_mover.At(moveTowards))
           {
               _index++;
               if (_index > _climbPath.Length - 1)
                   return Status.Success;
           }
       
           return Status.Running;
        }

        protected override void OnTerminate()
        {
        }
    }
}
