// Stand-in for the game engine's SpringJoint and ConstantForce: headless, written from the callers. There is
// no simulation; the settings are kept.
namespace UnityEngine
{
    public sealed class SpringJoint : Component
    {
        public float spring { get; set; } = 2f;
    }

    public sealed class ConstantForce : Behaviour
    {
        public Vector3 force { get; set; }
    }
}
