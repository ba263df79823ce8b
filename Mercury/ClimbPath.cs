/*
 * Holds a fixed array of waypoint transforms copied from the list given at construction.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Imagine.Mercury
{
    public class ClimbPath : IClimbPath
    {
        public ClimbPath(List<Transform> waypoints)
        {
            Waypoints = waypoints.ToArray();
        }
        
        public Transform[] Waypoints { get; private set; }
    }
}
