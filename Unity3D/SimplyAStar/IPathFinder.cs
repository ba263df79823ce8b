using System;
using System.Collections.Generic;
using UnityEngine;

namespace Imagine.Unity3D.SimplyAStar
{
    /// <summary>
    /// Finds a path between two points. The result arrives later: FindPath calls pathSet with
    /// whether a path was found, and Path then holds its waypoints in order. Callers remove
    /// waypoints from Path as they reach them.
    /// </summary>
    public interface IPathFinder
    {
        List<Vector3> Path { get; }

        void FindPath(Vector3 start, Vector3 end, Action<bool> pathSet);
    }
}
