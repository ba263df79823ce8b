// Stand-in for the game engine's CharacterController: headless, written from the callers. Moves the object
// directly; only the ground below stops it: a downward move that would pass through a collider's top surface
// (found by a ray cast from the capsule's foot) ends on that surface and leaves the controller grounded.
using System;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public sealed class CharacterController : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        /// <summary>Highest ground step taken in one move (the engine's default).</summary>
        private const float StepOffset = 0.3f;

        /// <summary>Contact margin (the engine's default).</summary>
        private const float SkinWidth = 0.08f;

        public bool isGrounded { get; private set; }

        /// <summary>Velocity of the last move.</summary>
        public Vector3 velocity { get; private set; }

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
                float h = Math.Max(height * Math.Abs(s.y), r * 2f);
                return new Bounds(transform.TransformPoint(center), new Vector3(r * 2f, h, r * 2f));
            }
        }

        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            Vector3 target = start + motion;
            CollisionFlags flags = CollisionFlags.None;
            if (motion.y <= 0f)
            {
                Bounds b = bounds;
                float footOffset = b.min.y - start.y;
                var footNow = new Vector3(target.x, start.y + footOffset + StepOffset, target.z);
                float reach = StepOffset - motion.y + SkinWidth;
                bool wasEnabled = enabled;
                enabled = false;
                RaycastHit hit;
                bool ground = Physics.Raycast(new Ray(footNow, Vector3.down), out hit, reach);
                enabled = wasEnabled;
                if (ground)
                {
                    target = new Vector3(target.x, hit.point.y - footOffset, target.z);
                    flags |= CollisionFlags.Below;
                }
            }
            transform.position = target;
            float dt = Time.deltaTime;
            velocity = dt > 0f ? (target - start) / dt : Vector3.zero;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            return flags;
        }
    }
}
