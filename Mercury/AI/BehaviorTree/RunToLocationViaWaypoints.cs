using System;
using Imagine.Interface.Framework;
using Imagine.Mercury;
using Imagine.Unity3D;
using Imagine.Unity3D.SimplyAStar;
using UnityEngine;
using Random = System.Random;
using Imagine.Mercury.AI.BehaviorTree;

namespace Imagine.Mercury.AI.BehaviorTree {
  public class RunToLocationViaWaypoints : RunStraightToLocation {

    /// <summary>
    /// Measured in seconds, compared against the summed Time.deltaTime.
    /// </summary>
    private const float MAX_CALCULATION_TIME = 0.2f;

    public RunToLocationViaWaypoints(
      ILogger logger,
      string behaviorName,
      Animator animator,
      ICharacterMover _mover,
      IPathFinder pathFinder)
      : base(logger, behaviorName, animator, _mover) {

        _pathFinder = pathFinder;
    }

    /// <returns>Returns Running, Failure, or Success. If we are unable to path to
    /// the location, we will "succeed" in getting to the closest point we can.
    /// </returns>
    protected override Status Update() {
      if (!_newPathSet) { // while we're still calculating a path
        _calculationTime += Time.deltaTime;
        if (_pathFinder.Path.Count <= 0) { // We can't path somewhere.
          // With no waypoints yet, keeps returning Running until 0.2 s have passed, then gives up.
          if (_calculationTime > MAX_CALCULATION_TIME) {
            _logger.Warning("Pathfinding calculation was taking too long ("
              + _calculationTime + "). Aborting.");
            return Status.Failure;
          }
          return Status.Running;
        }
      }
      // Drops waypoints already reached within _runToOffset, ignoring height, so the mover heads
      // for the first unreached one.
      while (_pathFinder.Path.Count > 0 &&
        _mover.AtIgnoreY(_pathFinder.Path[0], _runToOffset)) {
        _pathFinder.Path.RemoveAt(0);
      }
      if (_pathFinder.Path.Count <= 0) { // we ran out of waypoints, or can't make a path
        return PathExhausted();
      } else {
        _runToLocation = _pathFinder.Path[0]; // this is the value base.Update() will be using
        Status status = base.Update();
        if (status == Status.Success) {
          _logger.Error("The parent of this behavior should only return running or failure.");
        }
        return status;
      }
    }

    /// <summary>
    /// Whether the run succeeds depends only on being at the final target, not on where the path
    /// ended.
    /// </summary>
    private Status PathExhausted() {
      if (_mover.AtIgnoreY(_targetLocation, _runToOffset)) {
        return Status.Success;
      } else {
        return Status.Failure;
      }
    }

    protected void CalculatePath(Vector3 targetLocation) {
      _targetLocation = targetLocation;
      // The flag and timer are reset before FindPath, so a callback from FindPath itself is not
      // overwritten.
      _newPathSet = false;
      _calculationTime = 0;
      _pathFinder.FindPath(_mover.Transform.position, _targetLocation, PathSet);
    }

    protected override void OnInitialize() {
      base.OnInitialize();
      // A zero target is treated as unset, and no path is requested.
      if (_runToLocation == Vector3.zero) {
        return;
      }
      CalculatePath(_runToLocation);
    }

    private void PathSet(bool set) {
      _newPathSet = set;
    }

    protected IPathFinder _pathFinder;
    private bool _newPathSet = false;
    private float _calculationTime;
    protected Vector3 _targetLocation;
  }
}
