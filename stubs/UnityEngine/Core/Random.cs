// Stand-in for the game engine's Random (written from the callers): one shared generator.
namespace UnityEngine
{
    public sealed class Random
    {
        private static System.Random s_random = new System.Random();

        /// <summary>A float in [min, max] (both ends included).</summary>
        public static float Range(float min, float max)
        {
            return min + (float)s_random.NextDouble() * (max - min);
        }

        /// <summary>An int in [min, max) (max excluded); min when max is not above min.</summary>
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return s_random.Next(min, max);
        }

    }
}
