using UnityEngine;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// A scene object's position, rotation and scale, local to its parent, and its parent.
    /// Angles for RotateAround are in degrees, for RotateAroundLocal in radians.
    /// </summary>
    public interface ITransform
    {
        ITransform Parent { get; set; }
        Vector3 LocalPosition { get; set; }
        Quaternion Rotation { get; set; }
        Quaternion LocalRotation { get; set; }
        Vector3 EulerAngles { get; set; }
        Vector3 LocalScale { get; set; }
        void RotateAround(Vector3 point, Vector3 axis, float angle);
        void RotateAroundLocal(Vector3 axis, float angle);
    }
}
