// Stand-in for the game engine's StaticBatchingUtility: headless, written from the callers. Batching only
// speeds up drawing, and nothing is drawn here, so the objects are left as they are.
namespace UnityEngine
{
    public sealed class StaticBatchingUtility
    {
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot)
        {
        }
    }
}
