using UnityEngine;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// The engine transform of a wrapped scene object.
    /// </summary>
    public class UnityTransform : ITransform
    {
        private readonly GameObjectBase _owner;
        private readonly Transform _transform;
        private ITransform _parent;

        public UnityTransform(GameObjectBase owner, GameObject gameObject)
        {
            _owner = owner;
            _transform = gameObject.transform;
        }

        /// <summary>
        /// Setting a parent moves the engine object under the parent's object; null detaches it.
        /// A parent that is not an engine transform is kept but does not move the object.
        /// </summary>
        public ITransform Parent
        {
            get { return _parent; }
            set
            {
                _parent = value;
                var unityParent = value as UnityTransform;
                _transform.parent = unityParent != null ? unityParent._transform : null;
            }
        }

        public Vector3 LocalPosition
        {
            get { return _transform.localPosition; }
            set { _transform.localPosition = value; }
        }

        public Quaternion Rotation
        {
            get { return _transform.rotation; }
            set { _transform.rotation = value; }
        }

        public Quaternion LocalRotation
        {
            get { return _transform.localRotation; }
            set { _transform.localRotation = value; }
        }

        public Vector3 EulerAngles
        {
            get { return _transform.eulerAngles; }
            set { _transform.eulerAngles = value; }
        }

        public Vector3 LocalScale
        {
            get { return _transform.localScale; }
            set { _transform.localScale = value; }
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            _transform.RotateAround(point, axis, angle);
        }

        public void RotateAroundLocal(Vector3 axis, float angle)
        {
            _transform.RotateAroundLocal(axis, angle);
        }
    }
}
