// Stand-in for the game engine's profiler (written from the callers). There is no profiler to
// record into here, so a sample marks nothing and costs nothing.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static void BeginSample(string name)
        {
        }

        public static void EndSample()
        {
        }
    }
}
