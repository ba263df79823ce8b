// Stand-in for the game engine's Rigidbody: headless, written from the callers. There is no simulation:
// the settings and the velocity are kept, and forces change the velocity as an impulse on the mass would.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public sealed class Rigidbody : Component
    {
        public bool isKinematic { get; set; }

        public bool useGravity { get; set; } = true;

        /// <summary>The engine's default mass.</summary>
        private const float Mass = 1f;

        public Vector3 velocity { get; set; }

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic)
            {
                return;
            }
            switch (mode)
            {
                case ForceMode.Force:
                    velocity += force * (Time.fixedDeltaTime / Mass);
                    break;
                case ForceMode.Acceleration:
                    velocity += force * Time.fixedDeltaTime;
                    break;
                case ForceMode.Impulse:
                    velocity += force / Mass;
                    break;
                default:
                    velocity += force;
                    break;
            }
        }

        /// <summary>Pushes away from the centre, weaker with distance, as a force over one physics step.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 toBody = transform.position - explosionPosition;
            float distance = toBody.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius)
            {
                return;
            }
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 direction = (toBody + Vector3.up * upwardsModifier).normalized;
            AddForce(direction * (explosionForce * falloff), mode);
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force);
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force);
        }
    }
}
