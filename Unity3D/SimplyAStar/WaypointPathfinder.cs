using System.Linq;
using UnityEngine;

namespace Imagine.Unity3D.SimplyAStar
{
    /// <summary>
    /// The scene's waypoints: the children of this object, whose positions are the places a
    /// character may be sent to.
    /// </summary>
    public class WaypointPathfinder : MonoBehaviour, IValidPositionProvider
    {
        public Vector3[] ValidPositions
        {
            get { return transform.Cast<Transform>().Select(waypoint => waypoint.position).ToArray(); }
        }
    }
}
