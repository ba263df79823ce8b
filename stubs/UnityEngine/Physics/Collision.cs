// Stand-in for the game engine's Collision and ContactPoint: written from the callers. No simulation makes
// them here; they are what collision messages would carry.
namespace UnityEngine
{
    public struct ContactPoint
    {
        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; set; }

        public Vector3 relativeVelocity { get; set; }

        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];

        public Rigidbody rigidbody
        {
            get { return collider != null ? collider.attachedRigidbody : null; }
        }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }

        public GameObject gameObject
        {
            get { return collider != null ? collider.gameObject : null; }
        }
    }
}
