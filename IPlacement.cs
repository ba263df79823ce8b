/*
 * Read-only placement data: position, rotation, scale and a separate ground position.
 */
using UnityEngine;

public interface IPlacement
{
    Vector3 Position { get; }
    Quaternion Rotation { get; }

    Vector3 Scale { get; }
    Vector3 GroundPosition { get; }
}
