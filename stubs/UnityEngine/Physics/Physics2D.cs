// Stand-in for the game engine's 2D physics components: headless, written from the callers. No simulation.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }

    public sealed class BoxCollider2D : Collider2D
    {
    }

    public sealed class Rigidbody2D : Component
    {
    }
}
