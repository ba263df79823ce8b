/*
 * Picks a random tree from the tree manager's climbables for the monkey to climb. On success it
 * writes the chosen tree, the first waypoint of its climb path and its trunk radius into the
 * shared behavior Context. A tree is dropped if it is not currently climbable, if the monkey
 * already stands at the top of its path, or if reading its waypoints throws. The draw then repeats
 * until one tree passes or none remain.
 */
using Imagine.Interface.Factory;
using Imagine.Mercury;
using Imagine.Mercury.AI.BehaviorTree;
using Imagine.Interface.Framework;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Imagine.Mercury.AI.BehaviorTree {

  public class PickATree : Behavior {

    public PickATree(
      Interface.Framework.ILogger logger,
      string behaviorName,
      IClimbableTreeManager treeManager,
      IRandomFactory randomFactory,
      Transform monkeyTransform) : base(logger, behaviorName) {

      _treeManager = treeManager;
      _randomFactory = randomFactory;
      _monkeyTransform = monkeyTransform;
    }

    protected override Status Update() {
      // Works on a copy so that rejected trees can be removed without changing the manager's
      // collection.
      List<IClimbable> climbableTrees = new List<IClimbable>(_treeManager.Climbables);
      IClimbable treeToReturn = null;

      while (treeToReturn == null && climbableTrees.Count > 0) {
        int randomTreeIndex = _randomFactory.Next(climbableTrees.Count);

        treeToReturn = climbableTrees[randomTreeIndex];

        try {
          // A tree without a climb path ends the search as the chosen tree; the check after the
          // loop then fails with a warning.
          if (treeToReturn.ClimbPath == null) {
            break;
          }
          Vector3 treeClimbLocation = treeToReturn.ClimbPath.Waypoints[treeToReturn.ClimbPath.Waypoints.Length - 1].position;
          // A monkey within 0.5 units of the path's last waypoint counts as already being on this
          // tree.
          bool playerClimbingThisTree = (_monkeyTransform.position - treeClimbLocation).magnitude < 0.5f;
          if (!treeToReturn.CurrentlyClimbable || playerClimbingThisTree) {
            climbableTrees.Remove(treeToReturn);
            treeToReturn = null;
          }
        }
        catch (System.IndexOutOfRangeException) {
          // An empty Waypoints array makes the index above -1, which throws and lands here.
          _logger.Error("There was an error with the tree.");
          // This tree is broken, try a new one.
          climbableTrees.Remove(treeToReturn);
          treeToReturn = null;
        }
      }

      // If every tree was rejected the copy is empty, so the behavior fails.
      if (climbableTrees.Count <= 0) {
        return Status.Failure;
      }

      IClimbPath climbPath = treeToReturn.ClimbPath;
      if (climbPath == null) {
        _logger.Warning("There's a climbable tree without a climb path.");
        return Status.Failure;
      }

      Context[MonkeyContextKeys.TreeToClimb_IClimbable.ToString()] = treeToReturn;
      // The run target is the path's first waypoint, with the trunk radius stored as the offset to
      // stop at.
      Vector3 climbLocation = climbPath.Waypoints[0].position;
      Context[MonkeyContextKeys.RunToLocation_Vector3.ToString()] = climbLocation;
      Context[MonkeyContextKeys.RunToOffset_Float.ToString()] = treeToReturn.TrunkRadius;
      return Status.Success;
    }

    protected override void OnInitialize() {

    }

    protected override void OnTerminate() {

    }

    private IClimbableTreeManager _treeManager;
    private IRandomFactory _randomFactory;
    private Transform _monkeyTransform;
  }
}
