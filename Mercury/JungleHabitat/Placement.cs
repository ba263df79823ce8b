/*
 * Immutable snapshot of a position, rotation and scale, built from a Transform, a bare position or
 * a serialized record. Each constructor also looks up the ground point beneath the position once,
 * and no value changes afterwards.
 */
using Imagine.Mercury.Utility;
using UnityEngine;

namespace Imagine.Mercury.JungleHabitat
{
    public class Placement : IPlacement
    {
        readonly Vector3 _position;
        readonly Quaternion _rotation;
        readonly Vector3 _scale;
        readonly Vector3 _groundPoint; 

        public Placement(Transform transform)
        {
            _position = transform.position;
            _rotation = transform.rotation;
            // Takes localScale, so scaling inherited from parent transforms is not part of the
            // stored scale.
            _scale = transform.localScale;
            _groundPoint = Utilities.GetGroundPositionBeneath(transform.position);
        }

        public Placement(Vector3 position)
        {
            _position = position; 
            // Euler of zero is the identity rotation, so a position-only placement is unrotated
            // and at unit scale.
            _rotation = Quaternion.Euler(Vector3.zero);
            _scale = Vector3.one;
            _groundPoint = Utilities.GetGroundPositionBeneath(position);
        }

        public Placement(PlacementSerializable placementSerializable)
        {
            _position = new Vector3(placementSerializable.PositionX, placementSerializable.PositionY, placementSerializable.PositionZ);
            // The serialized angles are read as Euler degrees, so (0, 90, 0) becomes a quarter
            // turn about the vertical axis.
            _rotation = Quaternion.Euler(new Vector3(placementSerializable.RotationX, placementSerializable.RotationY, placementSerializable.RotationZ));
            _scale = new Vector3(placementSerializable.ScaleX, placementSerializable.ScaleY, placementSerializable.ScaleZ);
            _groundPoint = Utilities.GetGroundPositionBeneath(_position);
        }

        public Vector3 Position { get { return _position; } }

        public Quaternion Rotation { get { return _rotation; } }

        public Vector3 Scale { get { return _scale; } }

        public Vector3 GroundPosition { get { return _groundPoint; } }
    }
}
