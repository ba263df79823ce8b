/*
 * Describes a climbing route as an array of waypoint transforms.
 */
using UnityEngine;

namespace Imagine.Mercury
{
	public interface IClimbPath
	{
		Transform[] Waypoints { get; }
	}
}
