namespace Imagine.Mercury.Utility
{
    /// <summary>
    /// Linear mapping of a value from one range onto another.
    /// </summary>
    public static class RatioMapping
    {
        /// <summary>
        /// Maps value from [inMin, inMax] onto [outMin, outMax]. Values outside the input range
        /// map outside the output range; nothing is clamped.
        /// </summary>
        public static float Map(float value, float inMin, float inMax, float outMin, float outMax)
        {
            return Map((value - inMin) / (inMax - inMin), outMin, outMax);
        }

        /// <summary>
        /// Maps a ratio (0 gives outMin, 1 gives outMax) onto [outMin, outMax]; nothing is clamped.
        /// </summary>
        public static float Map(float ratio, float outMin, float outMax)
        {
            return outMin + ratio * (outMax - outMin);
        }
    }
}
